using System;

/// <summary>
/// Класс-обертка над плагином Upsight. 
/// Облегчает доступ к плагину из скриптов. 
/// Добавлена проверка на установку плагина. 
/// Если плагина нет, то действия выполняться не будут.
/// </summary>
public class UpsightDummyHelper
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
	/// Запрашиваем и показываем контент, если он есть в плагине. 
	/// </summary>
	public void sendContentRequest(string placement, bool showImmediately, Action<bool, bool> onClose, bool animate, object content)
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
