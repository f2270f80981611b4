using System;

/// <summary>
/// Класс-обертка над плагином RevMob. 
/// Облегчает доступ к плагину из скриптов. 
/// Добавлена проверка на установку плагина. 
/// Если плагина нет, то действия выполняться не будут.
/// </summary>
public class RevMobDummyHelper
{
	public bool Present
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Проверяем наличие плагина в системе. В проекте его нет.
	/// </summary>
	public void Init()
	{
		Present = false;
	}
	
	/// <summary>
	/// Открываем полноэкранную рекламу, если она есть в плагине. 
	/// </summary>
	public void ShowFullScreen(string placement, Action<bool, bool> onClose)
	{
		if (Present)
		{
		}
		else
		{
			// An absent plugin reports (false, false) immediately.
			if (onClose != null)
			{
				onClose(false, false);
			}
		}
	}
}
