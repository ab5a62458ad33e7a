/*
 * Message-center popup that fetches news from the server once and stores it newest-first. It hands
 * a row count and row height to a UIScrollControl, which calls UpdateNewsInfo for each row it
 * fills. Later Show calls reuse the cached list without sending a new request.
 */
using System;
using System.Collections.Generic;
using Tools.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class MessagePopup : DalnoRa.Core.Popup
{
    [SerializeField]
    private List<NewsEntity> newsList = new List<NewsEntity>();

    [SerializeField]
    private UIScrollControl uisc;

    [SerializeField]
    private ScrollRect _scrollRect;
	[SerializeField]
	private TopBack _topBack;

	private GameObject newsItem;

    bool isRequest = false;


	private void Awake()
	{		
		_topBack.SetTitle("消息中心");
		_topBack.SetClickEvent(Close);

		newsItem = Resources.Load<GameObject>("Item/MessageItem");
		// Content starts sized to the scroll view's own rect, before any rows are known.
		_scrollRect.content.sizeDelta = new Vector2(_scrollRect.GetComponent<RectTransform>().rect.width,
					   _scrollRect.GetComponent<RectTransform>().rect.height);
	}

    public void Show()
    {
        RefreshList();
    }

    private void RefreshList()
    {
        // isRequest is set before the reply arrives, so a second Show while waiting opens the list
        // with the current, possibly empty, entries. When the reply has no news, the earlier list
        // is kept and still shown.
        if (!isRequest)
        {
            isRequest = true;
            new CGNews().SendMessage(5000).AddMessageEvent(delegate (GCBase data)
            {
                GCNews messageData = data as GCNews;
                if (messageData != null && messageData.news != null)
                {
                    //排倒序
                    messageData.news.Reverse();
                    newsList = messageData.news;
                }
                uisc.OpenControl(newsItem, newsList.Count, newsItem.gameObject.GetComponent<RectTransform>().rect.height, UpdateNewsInfo);
            });
        }
        else
        {
            uisc.OpenControl(newsItem, newsList.Count, newsItem.gameObject.GetComponent<RectTransform>().rect.height, UpdateNewsInfo);
        }      
    }

    private void UpdateNewsInfo(int index, GameObject obj)
    {
        obj.GetComponent<MessageItem>().RefreshInfo(newsList[index].title, newsList[index].content, ConvertTimeMillis(newsList[index].createTime).ToString("yyyy-MM-dd HH:mm:ss"));
    }

    /// <summary>
    /// Adds the milliseconds to a fixed base eight hours past the Unix epoch, giving UTC+8 wall
    /// time with no Kind set. For example, 3,600,000 ms gives 09:00 on that base day.
    /// </summary>
    public static DateTime ConvertTimeMillis(long timeInMillis)
    {
        //设置当前时区时间为1970年1月1日
        DateTime originalDateTime = new DateTime(1970, 1, 1, 8, 0, 0);
        return originalDateTime.AddMilliseconds(timeInMillis);
    }
}
