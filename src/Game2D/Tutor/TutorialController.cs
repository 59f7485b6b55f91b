/*
 * Keeps the index of the current tutorial step in PlayerPrefs under "TutorStep". ClickAnyItem
 * moves on only when the reported ClickType matches the waiting step: it hides that step's window,
 * saves the next index, runs the step's action and shows the next window. Once the index passes
 * the last step, nothing more is shown.
 */
namespace Game2D.Tutor
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// Steps through the tutorial: each step shows its window, waits for its tap, then runs its
    /// event. The step reached is saved, so a restart resumes there.
    /// </summary>
    public class TutorialController : MonoBehaviourSingleton<TutorialController>
    {
        public enum WindowsType
        {
            aid
        }

        [Serializable]
        public class TutorStep
        {
            public GameObject window;
            public ClickType waitClick;
            public UnityEvent action;
        }

        public TutorStep[] steps;
        [Tooltip("Окна по WindowsType, показываются один раз")]
        public GameObject[] typeWindows;

        int currentStep;

        private void Start()
        {
            currentStep = PlayerPrefs.GetInt("TutorStep", 0);
            ShowStep();
        }

        void ShowStep()
        {
            if (currentStep < steps.Length)
                steps[currentStep].window.SetActive(true);
        }

        public void ClickAnyItem(ClickType type, GameObject item)
        {
            if (currentStep >= steps.Length || steps[currentStep].waitClick != type) return;
            TutorStep step = steps[currentStep];
            step.window.SetActive(false);
            currentStep++;
            // The index is saved before the action runs, so the step counts as done even if the
            // action fails.
            PlayerPrefs.SetInt("TutorStep", currentStep);
            step.action.Invoke();
            ShowStep();
        }

        public void ShowTutorType(WindowsType type)
        {
            // The key is "Tutor" plus the enum name, so aid uses "Tutoraid", and each type window
            // is shown only once across runs.
            if (PlayerPrefs.GetInt("Tutor" + type, 0) == 1) return;
            PlayerPrefs.SetInt("Tutor" + type, 1);
            typeWindows[(int)type].SetActive(true);
        }
    }
}
