/*
 * Plays the intro before loading. Both logos show for i_fLogoShowTime seconds, then the warning
 * shows for i_fShowTime seconds. After that, control passes to Loading.StartLoading. The
 * coroutines are awaited one after another, so the screens never overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using tangent.tomrun.data;

namespace tangent.tomrun.loading
{
    public class Logo : MonoBehaviour
    {
        public GameObject i_objTangentLogo;
        public GameObject i_objElrerenLogo;
        public GameObject i_objWarning;
        public Loading i_objLoading;

        /// <summary>
        /// Durations are in seconds and are used by WaitForSeconds, so they are affected by
        /// Time.timeScale.
        /// </summary>
        public float i_fLogoShowTime = 1.0f;
        public float i_fShowTime = 0.5f;

        void Start()
        {
            i_objTangentLogo.SetActive(false);
            i_objElrerenLogo.SetActive(false);
            i_objWarning.SetActive(false);

            StartCoroutine(PlayLogoWarning());
        }

        IEnumerator PlayLogoWarning()
        {
            yield return StartCoroutine(ShowTangentLogo());
            yield return StartCoroutine(ShowWarning());

            i_objLoading.StartLoading();
        }

        IEnumerator ShowTangentLogo()
        {
            i_objTangentLogo.SetActive(true);
            i_objElrerenLogo.SetActive(true);

            yield return new WaitForSeconds(i_fLogoShowTime);

            i_objTangentLogo.SetActive(false);
            i_objElrerenLogo.SetActive(false);
        }

        IEnumerator ShowWarning()
        {
            // Called here, ahead of StartLoading, which reads SharedData.Instance.currentMCC for
            // its EU check.
            CountryDataManager.Instance.GetMCC();

            i_objWarning.SetActive(true);
            yield return new WaitForSeconds(i_fShowTime);

            i_objWarning.SetActive(false);
        }
    }
}
