/*
 * Holds share-button settings and a locale-keyed table of share texts. When Start runs, the object
 * hides its own GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShareButtonsController : MonoBehaviour
{
    public enum BtnAction
    {
        Share,
        FB,
        TW,
        VK
    }

    public string AndroidLink;
    public string LinkToIcon;
    public string appName_RU = string.Empty;
    public string appName_EN = string.Empty;
    public BtnAction ButtonAction;

    /// <summary>
    /// Has the keys "ru" and "en", and each entry's Locale matches its key. Caption is left null.
    /// </summary>
    private Dictionary<string, ShareData> shareData = new Dictionary<string, ShareData>()
    {
        {"ru", new ShareData() { Message = "Давай играть вместе!", LinkName = "Скачать бесплатно!", Locale = "ru" }},
        {"en", new ShareData() { Message = "Come play with me!", LinkName = "Download for free!", Locale = "en" }}
    };
    private ShareData curData;
    private int curImage;

    void Start()
    {
        // Deactivating here hides the button from its first frame until other code sets it active
        // again.
        gameObject.SetActive(false);
    }

    void OnClick()
    {
       
    }

    public class ImageData
    {
        public string ImageURL;
        public string Text;
    }

    public class ShareData
    {
        public string Caption;
        public string Message;
        public string LinkName;
        public string Locale;
        /// <summary>
        /// Starts as an empty list, so images can be added without a null check.
        /// </summary>
        public List<ImageData> Data = new List<ImageData>();
    }


    void completionHandler(string error, object obj)
    {
    }
}
