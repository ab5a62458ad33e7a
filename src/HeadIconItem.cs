/*
 * Shows an avatar either from a built-in icon picked by a short numeric id, or from a URL whose
 * image is fetched as base64, decoded into a sprite and cached by URL in
 * FriendDataManager.headIconDic.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Login;
using RenteNor.Singleton;

public class HeadIconItem : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Button _click;

    /// <summary>
    /// Rect size read in Start and used as the initial texture size; LoadImage then resizes the
    /// texture to the decoded image.
    /// </summary>
    private float headHeight;
    private float headWidth;
    // Start is called before the first frame update
    void Start()
    {
        headHeight = gameObject.GetComponent<RectTransform>().rect.height;
        headWidth = gameObject.GetComponent<RectTransform>().rect.width;
    }

    public void SetClickEvent(System.Action callBack)
    {
        // Makes the avatar clickable and replaces any earlier listener with callBack.
        _image.raycastTarget = true;
        _click.interactable = true;

        _click.onClick.RemoveAllListeners();
        _click.onClick.AddListener(() => {
            callBack?.Invoke();
        });
    }

    public void SetUrl(string url)
    {
        // Strings shorter than 5 characters are treated as icon ids: "3" gives id 3, while empty
        // or non-numeric text leaves id at 0.
        if (string.IsNullOrEmpty(url) || url.Length < 5)
        {
            int id = 0;
            int.TryParse(url, out id);
            SetSprite(SceneDataManager.Instance.GetWXIcon(id));
            return;
        }

        // A cached sprite is reused without sending a new request.
        if (FriendDataManager.Instance.headIconDic.ContainsKey(url))
        {
            _image.sprite = FriendDataManager.Instance.headIconDic[url];
            return;
        }
        SingletonMonoBehaviour<SDKUtil>.Instance.GetHeadStringByUrl(url, (data) =>
        {
            byte[] bytefromBase = System.Convert.FromBase64String(data);
            Texture2D headTexture = new Texture2D((int)headWidth, (int)headHeight);
            headTexture.LoadImage(bytefromBase);
            Sprite sprite = Sprite.Create(headTexture, new Rect(0, 0, headTexture.width, headTexture.height), new Vector2(0.5f, 0.5f));
            // Another SetUrl call for the same URL may have filled the cache while this request
            // was pending, so the entry is overwritten rather than added twice.
            if (FriendDataManager.Instance.headIconDic.ContainsKey(url))
            {
                FriendDataManager.Instance.headIconDic[url] = sprite;
            }
            else
            {
                FriendDataManager.Instance.headIconDic.Add(url, sprite);
            }

            // Skips the assignment if this Image was destroyed before the reply arrived, since
            // Unity's == null is true for destroyed objects.
            if (_image!=null)
            {
                _image.sprite = sprite;
            }
        });
    }
    public void SetSprite(Sprite sprite)
    {
        _image.sprite = sprite;
    }
}
