using UnityEngine;

/// <summary>
/// Класс-обертка над плагином MoPub. 
/// Облегчает доступ к плагину из скриптов. 
/// Добавлена проверка на установку плагина. 
/// Если плагина нет, то действия будут замещаться пустой заглушкой.
/// </summary>
public class MoPubDummyHelper
{
    public bool Present
    {
        get;
        private set;
    }
    /// <summary>
    /// hasAd and tempFloat carry results out of the p-methods. The public members reset them first,
    /// so an absent plugin yields false or 0.
    /// </summary>
    protected bool hasAd = false;
    protected float tempFloat = 0f;

    public bool HasAd
    {
        get
        {
            hasAd = false;
            pCheckHasAd();
            return hasAd;
        }
    }

    /// <summary>
    /// Проверяем наличие плагина в системе.
    /// </summary>
    public void Init()
    {
        Present = false;
        pInit();
    }
    /// <summary>
    /// Запускаем отображение баннера от MoPub.
    /// </summary>
    public void ShowBanner()
    {
        // Showing the banner is HideBanner(false) on the plugin.
        pHideBanner(false);
    }
    /// <summary>
    /// Спрятать баннер, если был запущен.
    /// </summary>
    public void HideBanner()
    {
        pHideBanner(true);
    }
    /// <summary>
    /// Перемещение баннера.
    /// В MoPub может отображаться лишь 1 баннер одновременно.
    /// Если отображается один баннер и запустить перемещение - последний баннер перестанет отображаться, 
    /// все последующие обращения по старому индексу будут вызывать ошибку.
    /// </summary>
    /// <param name="coords">Координаты, куда требуется переместить баннер</param>
    public void RepositionBanner(Vector2 coords)
    {
        // Casting truncates toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
        pRepositionAd((int)coords.x, (int)coords.y);
    }
    /// <summary>
    /// Получение координаты установки баннера баннера по Х.
    /// Использовать вместе с MoPub.Reposition().
    /// </summary>
    /// <param name="anchor">Объект на сцене, к которому привязываем размещение баннера</param>
    /// <param name="camera">Определяет, какое пространство координат будет использоваться</param>
    /// <returns>Координата баннера по Х</returns>
    public float GetPlacementCoordX(Transform anchor, Camera camera)
    {
        tempFloat = 0f;
        pGetPlacementCoordX(anchor, camera);
        return tempFloat;
    }
    /// <summary>
    /// Получение координаты установки баннера баннера по Y.
    /// Использовать вместе с MoPub.Reposition().
    /// </summary>
    /// <param name="anchor">Объект на сцене, к которому привязываем размещение баннера</param>
    /// <param name="camera">Определяет, какое пространство координат будет использоваться</param>
    /// <returns>Координата баннера по Y</returns>
	public float GetPlacementCoordY(Transform anchor, Camera camera)
    {
        tempFloat = 0f;
        pGetPlacementCoordY(anchor, camera);
        return tempFloat;
    }

    private void pInit()
    {
        Present = PluginsManager.Instance.HasPlugin("MoPubPM");
    }
    private void pCheckHasAd()
    {
        if (Present)
        {
            hasAd = MoPub.HasAd;
        }
        else
        {
            hasAd = false;
        }
    }
    private void pRepositionAd(int x, int y)
    {
        if (Present)
        {
            // Always moves banner index 0, matching the one-banner limit described above.
            MoPub.Reposition(0, x, y);
        }
    }
    private void pHideBanner(bool hidden)
    {
        if (Present)
        {
            MoPub.HideBanner(hidden);
        }
    }
    private void pGetPlacementCoordX(Transform anchor, Camera camera)
    {
        if (Present)
        {
            // FollowGameObjectPos makes the result follow the anchor's position as seen through
            // the given camera.
            tempFloat = MoPub.GetPlacementCoordX(MoPubPosType.FollowGameObjectPos, anchor, camera);
        }
        else
        {
            tempFloat = 0f;
        }
    }
	private void pGetPlacementCoordY(Transform anchor, Camera camera)
    {
        if (Present)
        {
            tempFloat = MoPub.GetPlacementCoordY(MoPubPosType.FollowGameObjectPos, anchor, camera);
        }
        else
        {
            tempFloat = 0f;
        }
    }
}
