/*
 * A floating message that drifts upward each frame at speedUp units per second. It waits two
 * seconds, fades its Text alpha to zero over timerStart (one second), and then destroys its own
 * GameObject. ShowInfo sets the text and toggles two object arrays by a count.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game2D.UI
{
    public class InfoText : MonoBehaviour
    {
        public Text meshTextMoney;
        private Color startColor;
        private Color startColor2;
        private bool start;
        private float timerStart;
        private float timerCurrent;
        public float speedUp;
        public GameObject[] closesGO;
        public GameObject[] openedGP;


        private void Start()
        {
            startColor = meshTextMoney.color;
            start = true;
            timerStart = 1;
            StartCoroutine(ShowTextCoroutine());
        }

        private void Update()
        {
            transform.Translate(Vector3.up * speedUp * Time.deltaTime);
        }

        private IEnumerator ShowTextCoroutine()
        {
            yield return new WaitForSeconds(2);
            timerCurrent = timerStart;
            while (timerCurrent > 0)
            {
                timerCurrent -= Time.deltaTime;
                // Alpha falls linearly from 1 to 0; for example, 0.25 s into the one-second fade
                // it is 0.75. The last step can go slightly below 0, so full transparency is set
                // after the loop.
                startColor.a = timerCurrent / timerStart;
                startColor2.a = timerCurrent / timerStart;

                meshTextMoney.color = startColor;
                yield return 0;
            }
            meshTextMoney.color = new Color(0, 0, 0, 0);

            Destroy(gameObject);
        }

        /// <summary>
        /// The first count entries of closesGO are shown and the rest hidden, and openedGP does the
        /// reverse. For example, count 2 with three entries each shows closesGO[0] and [1] and only
        /// openedGP[2]. The default count of 0 hides every closesGO and shows every openedGP.
        /// </summary>
        public void ShowInfo(string textcount, int count = 0)
        {
            meshTextMoney.text = textcount;
            if (closesGO != null)
                for (int i = 0; i < closesGO.Length; i++)
                {
                    closesGO[i].SetActive(i < count);
                }
            if (openedGP != null)
                for (int i = 0; i < openedGP.Length; i++)
                {
                    openedGP[i].SetActive(i >= count);
                }

        }
    }



}
