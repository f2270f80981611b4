using System.Collections;
using UnityEngine;

namespace Velvovex
{
    /// <summary>
    /// Контроллер кастомного баннера. Подключается к любому объекту на своем layer.
    /// </summary>
    [AddComponentMenu("AdServer/Banner anchor")]
    public class AdServerBannerAnchor : MonoBehaviour
    {
		/// <summary>
		/// Код баннера из сервера.
		/// </summary>
        public string BannerCode = string.Empty;
		/// <summary>
		/// Приоритет баннера. 
		/// </summary>
        public int Priority = 0;
		/// <summary>
		/// Камера на которую будет ориентирована позиция этого якоря.
		/// </summary>
        public Camera LinkedCamera;
        /// <summary>
        /// Если true, то баннер не будет предлагаться к считыванию - будет принудительно скрыт
        /// </summary>
        public bool HideBannerEveryTime;

        /// <summary>
        /// Starts true so the first frame after AdServer finishes init triggers registration;
        /// OnDisable sets it back so a re-enabled anchor registers again.
        /// </summary>
        private bool unregistred = true;

        void Update()
        {
            if (unregistred && AdServer.isInited)
            {
                // Drops a registration still pending from an earlier cycle, so only one Registre
                // coroutine runs at a time.
                StopAllCoroutines();
                unregistred = false;
                StartCoroutine(Registre());
            }
        }

        IEnumerator Registre()
        {
            // Registration waits 0.1 s after init.
            yield return new WaitForSeconds(0.1f);
            AdServer.AdServerManager.RegistreBannerAnchor(this);
        }

        void OnDisable()
        {
            // Before init no registration can have happened, so there is nothing to remove.
            if (AdServer.isInited)
            {
                // A disabled component keeps its coroutines, so a pending registration is dropped.
                StopAllCoroutines();
                unregistred = true;
                AdServer.AdServerManager.UnregistreBannerAnchor(this);
            }
        }
    }
}
