/// <summary>
/// Класс-обертка над плагином Pushwoosh. 
/// Облегчает доступ к плагину из скриптов. 
/// Добавлена проверка на установку плагина. 
/// Если плагина нет, то действия будут замещаться пустой заглушкой.
/// </summary>
public class PushwooshDummyHelper
{
    public bool Present
    {
        get;
        private set;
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
    /// Удалить все запланированные локальные уведомления.
    /// </summary>
    public void ClearLocalNotofications()
    {
        pClearLocalNotifications();
    }
    /// <summary>
    /// Запланировать локальное уведомление.
    /// </summary>
    /// <param name="text">Текст уведомления</param>
    /// <param name="delaySeconds">Через сколько секунд показать</param>
    public void SheduleLocalNotification(string text, int delaySeconds)
    {
        pScheduleLocalNotification(text, delaySeconds);
    }

    private void pInit()
    {
        Present = PluginsManager.Instance.HasPlugin("PushwooshPM");
    }
    private void pClearLocalNotifications()
    {
        if (Present)
        {
            Pushwoosh.ClearLocalNotifications();
        }
    }
    private void pScheduleLocalNotification(string text, int delaySeconds)
    {
        if (Present)
        {
            Pushwoosh.ScheduleLocalNotification(text, delaySeconds);
        }
    }
}
