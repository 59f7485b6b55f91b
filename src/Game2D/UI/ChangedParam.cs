/*
 * Text labels that refresh whenever BaseSceneManager.changeParam fires. In Awake the base class
 * gets its Text and the first BaseSceneManager in the scene, then subscribes ChangeText. It
 * unsubscribes in OnDestroy. Subclasses override ChangeText to write a money value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game2D.UI
{
    public class ChangedParam : MonoBehaviour

    {
        protected BaseSceneManager sceneManager;
        protected Text txt;
        public ChangedParam()
        {
        }

        public virtual void Awake()
        {
            txt = GetComponent<Text>();
            sceneManager = FindObjectOfType<BaseSceneManager>();
            BaseSceneManager.changeParam += ChangeText;
        }

        /// <summary>
        /// The base version only logs a message. The subclasses override it to set their text.
        /// </summary>
        public virtual void ChangeText()
        {
            Debug.Log("Что то не пошло не так, вызвился метод из базового класса  ChangeText");
        }

        public void OnDestroy()
        {
            BaseSceneManager.changeParam -= ChangeText;
        }
    }

    public class TextKills : ChangedParam
    {
        public bool maxScores;

        public TextKills()
        {
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void ChangeText()
        {
            // Writes the current balance from Scores.
            txt.text = sceneManager.Scores.ToString();
        }
    }

    public class TextScores : ChangedParam
    {
        public bool onStart;

        public TextScores()
        {
        }

        public override void Awake()
        {
            base.Awake();
            // Refreshes immediately so the label is filled before the first changeParam.
            ChangeText();
        }

        public override void ChangeText()
        {
            txt.text = sceneManager.Scores.ToString();
            // When onStart is set, the balance written above is replaced with scoreOnStart, the
            // money added through AddMoney in this scene.
            if (onStart)
            {
                txt.text = sceneManager.scoreOnStart.ToString();
            }
        }
    }
}
