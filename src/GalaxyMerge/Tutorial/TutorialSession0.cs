/*
 * Builds only the remaining steps from the saved step, so a restarted game resumes where it
 * stopped; steps 6 to 9 map to TutorialStep6 to TutorialStep9. Each completed step sends
 * analytics, advances the saved step and saves the whole profile. Finishing marks the tutorial
 * done and pins its step. It then turns waves, boosters, free drops, buying, dragging, buttons and
 * idle hints on, and saves again.
 */
using System;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.View.UI;

namespace GalaxyMerge.Tutorial
{
    /// <summary>
    /// The first-run tutorial: free drop, dialogue, opening the box, one wave. It resumes from the
    /// saved step; saving starts once the step passes 7.
    /// </summary>
    public class TutorialSession0 : TutorialSession
    {
        private const int FIRST_STEP = 6;
        // Pinned value of a finished tutorial, as GlobalController uses.
        private const int COMPLETED_STEP = 100;

        private static readonly Func<TutorialStep>[] _stepFactories =
        {
            () => new TutorialStep6(),
            () => new TutorialStep7(),
            () => new TutorialStep8(),
            () => new TutorialStep9()
        };

        public override void OnSessionStart()
        {
            var data = TutorialData.Data;
            // A saved step below 6 is raised to 6 so that the factory index starts at 0.
            if (data.Step < FIRST_STEP) data.Step = FIRST_STEP;

            // Example: saved step 8 adds only Step8 and Step9, and step 100 adds none.
            for (int step = data.Step; step < FIRST_STEP + _stepFactories.Length; step++)
            {
                var tutorialStep = _stepFactories[step - FIRST_STEP]();
                tutorialStep.Session = this;
                Steps.Add(tutorialStep);
            }
        }

        public override void OnStepComplete()
        {
            // Analytics receives the step number before the increment, which is the step just
            // finished.
            AnalyticsManager.Instance.SendEventTutorialStepCompleted(TutorialData.Data.Step);
            TutorialData.Data.Step++;
            TutorialData.Save();
            GlobalController.Instance.SaveProfile();
        }

        public override void OnSessionFinish()
        {
            var data = TutorialData.Data;
            data.Completed = true;
            data.NewTutorialCompleted = true;
            data.Step = COMPLETED_STEP;
            TutorialData.Save();

            // Each switch is set to true here, whatever its earlier value.
            WaveController.Instance.CanSpawnWave = true;
            BoosterController.Instance.CanSpawnBooster = true;
            ShopManager.Instance.GetFreeDrop = true;
            SwiftMerger.MergeController.Instance.CanBuySuggested = true;
            SwiftMerger.MergeController.Instance.CanDrag = true;
            Window.Get<GamePlayWindow>().EnableAllButtons(true);
            IngameAssistLogic.Instance.ActivateAssistLogic(true);

            GlobalController.Instance.SaveProfile();
            UnityEngine.Debug.Log("Tutorial completed");
        }
    }
}
