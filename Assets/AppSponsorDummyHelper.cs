using System;

/// <summary>
/// Класс-обертка над плагином AppSponsor. 
/// Облегчает доступ к плагину из скриптов. 
/// Добавлена проверка на установку плагина. 
/// Если плагина нет, то действия выполняться не будут.
/// </summary>
public class AppSponsorDummyHelper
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
    }

    /// <summary>
    /// Открываем интерстициал, если он есть в плагине. 
    /// </summary>
    public void OpenInterstitial(Action<bool, bool> onClose)
    {
		if (Present)
		{
		}
		else
		{
			// No callback is stored here; an absent plugin reports (false, false) immediately.
			if (onClose != null)
	        {
	            onClose(false, false);
	        }
		}
    }
}
