using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tools.UI
{
    /// <summary>
    /// Fills a scroll list with one row per item, stacked top-down at a fixed row height. Rows go
    /// under the content of a ScrollRect on the same object, else under this object.
    /// </summary>
    public class UIScrollControl : MonoBehaviour
    {
        private readonly List<GameObject> rows = new List<GameObject>();

        /// <summary>
        /// Replaces the earlier rows with count rows of itemPrefab and calls onItem(index, row) for
        /// each, in order.
        /// </summary>
        public void OpenControl(GameObject itemPrefab, int count, float itemHeight, Action<int, GameObject> onItem)
        {
            foreach (GameObject old in rows)
            {
                Destroy(old);
            }
            rows.Clear();

            ScrollRect scrollRect = GetComponent<ScrollRect>();
            RectTransform content = scrollRect != null && scrollRect.content != null
                ? scrollRect.content
                : transform as RectTransform;
            content.sizeDelta = new Vector2(content.sizeDelta.x, count * itemHeight);

            for (int i = 0; i < count; i++)
            {
                GameObject row = Instantiate(itemPrefab);
                row.transform.SetParent(content, false);
                (row.transform as RectTransform).anchoredPosition = new Vector2(0f, -i * itemHeight);
                rows.Add(row);
                onItem(i, row);
            }
        }
    }
}
