using UnityEngine;
using Velvovex;

namespace Velvovex
{
    /// <summary>
    /// Контроллер кастомного интерстешиала. Подключается к любому объекту AnchorInfo на своем layer.
    /// </summary>
    [AddComponentMenu("AdServer/Interstitial anchor")]
    public class AdServerInterstitialAnchor : MonoBehaviour
    {
		/// <summary>
		/// Событие закрытие
		/// </summary>
        public event System.Action OnInterstitialClosed;  
		/// <summary>
		/// Код интерстешиала с сервера
		/// </summary>
        public string InterstitialCode = string.Empty;

        /// <summary>
        /// Shows each time the object is enabled, so re-enabling shows it again; before init or
        /// with an empty code nothing happens.
        /// </summary>
        void OnEnable()
        {
            if (AdServer.isInited && !string.IsNullOrEmpty(InterstitialCode))
            {
                // Passes the event delegate as it is at this moment, so handlers added after
                // OnEnable are not called for this showing.
                AdServer.ShowInterstitial(InterstitialCode, OnInterstitialClosed);
            }
        }
    }
}
