using System;

/// <summary>
/// Класс-обертка над плагином AdBuddiz. 
/// Облегчает доступ к плагину из скриптов. 
/// Добавлена проверка на установку плагина. 
/// Если плагина нет, то действия выполняться не будут.
/// </summary>
public class AdBuddizInterstititalHelper
{
	public bool Present
	{
		get;
		private set;
	}
	/// <summary>
	/// Same contract as the Chartboost helper: (false, false) means nothing was shown.
	/// </summary>
	protected Action<bool, bool> eOnClose;
	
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
		// With the plugin absent, the callback gets (false, false) once and the slot is cleared.
		eOnClose = onClose;
		if (Present)
		{
		}
		else
		{
			if (eOnClose != null)
			{
				Action<bool, bool> eOnClose_ = eOnClose;
				eOnClose = null;
				eOnClose_(false, false);
			}
		}
	}
}
