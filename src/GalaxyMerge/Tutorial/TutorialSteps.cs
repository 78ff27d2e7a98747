/*
 * Four tutorial steps that each lock or unlock game controls when they start and mark themselves
 * done on a game event, which TutorialSession picks up on its next Update. Step 6 waits for a free
 * drop and then two seconds, step 7 for a dialogue to end, step 8 for a box to be opened, and step
 * 9 for a wave and a dialogue after it unless it skips itself. Handlers are removed on completion
 * and each OnStepFinish reports to Session.OnStepComplete. Built through the parameterless
 * constructor, each step needs its Session field assigned before it finishes.
 */
using System.Collections;
using GalaxyMerge.Behaviours;
using GalaxyMerge.Configs;
using GalaxyMerge.Controllers;
using GalaxyMerge.Managers;
using GalaxyMerge.Profile;
using GalaxyMerge.Utils;
using GalaxyMerge.View.UI;
using UnityEngine;

namespace GalaxyMerge.Tutorial
{
    public class TutorialStep6 : TutorialStep
    {
        private bool completed;
        private AircraftConfig _config;

        public override void OnStepStart()
        {
            // Free drops are on; booster spawns, suggested buys, waves and the gameplay buttons
            // are off, while dragging stays allowed.
            ShopManager.Instance.GetFreeDrop = true;
            BoosterController.Instance.CanSpawnBooster = false;
            Window.Get<GamePlayWindow>().EnableAllButtons(false);
            SwiftMerger.MergeController.Instance.CanBuySuggested = false;
            SwiftMerger.MergeController.Instance.CanDrag = true;
            WaveController.Instance.CanSpawnWave = false;
            ShopManager.Instance.OnFreeDrop += CompleteStep;
            ShopManager.Instance.SetLastFreeDropTime(-10f);

            _config = AircraftConfigManager.Instance.GetByLevel(ShopData.Data.HighestAircraftLevel);
            // FreeAircraft is raised on the config for the highest aircraft level and lowered
            // again in CompleteStep. _config keeps that same object, so the decrement matches even
            // if the highest level changes meanwhile.
            _config.FreeAircraft++;
        }

        private void CompleteStep()
        {
            ShopManager.Instance.GetFreeDrop = false;
            // Unsubscribing here keeps later free drops from running this handler again.
            ShopManager.Instance.OnFreeDrop -= CompleteStep;
            SwiftRoutine.Start(WaitCoroutine());

            SwiftMerger.MergeController.Instance.CanDrag = false;

            _config.FreeAircraft--;
        }

        private IEnumerator WaitCoroutine()
        {
            // Counts down two seconds of frame time, about 120 frames at 60 fps, before IsStepDone
            // turns true.
            float t = 2f;
            while (t > 0f)
            {
                t -= Time.deltaTime;
                yield return null;
            }

            completed = true;
        }

        public override bool IsStepDone()
        {
            return completed;
        }

        public override void OnStepFinish()
        {
            Session.OnStepComplete();
        }
    }

    public class TutorialStep7 : TutorialStep
    {
        private bool completed;

        public override void OnStepStart()
        {
            ShopManager.Instance.GetFreeDrop = false;
            BoosterController.Instance.CanSpawnBooster = false;
            Window.Get<GamePlayWindow>().EnableAllButtons(false);
            SwiftMerger.MergeController.Instance.CanBuySuggested = false;
            SwiftMerger.MergeController.Instance.CanDrag = false;
            WaveController.Instance.CanSpawnWave = false;
            DialogueWindow dialogueWindow = Window.Get<DialogueWindow>();
            dialogueWindow.ShowDialogue("What is it? Let's take a look inside!");

            // The handler is attached after ShowDialogue is called, and CompleteStep looks the
            // window up again to remove it.
            dialogueWindow.OnDialogueEnd += CompleteStep;
        }

        private void CompleteStep()
        {
            completed = true;
            Window.Get<DialogueWindow>().OnDialogueEnd -= CompleteStep;
        }

        public override bool IsStepDone()
        {
            return completed;
        }

        public override void OnStepFinish()
        {
            Session.OnStepComplete();
        }
    }

    public class TutorialStep8 : TutorialStep
    {
        private bool completed;
        private AircraftBehaviour _aircraft;

        public override void OnStepStart()
        {
            ShopManager.Instance.GetFreeDrop = false;
            BoosterController.Instance.CanSpawnBooster = false;
            Window.Get<GamePlayWindow>().EnableAllButtons(false);
            SwiftMerger.MergeController.Instance.CanBuySuggested = false;
            SwiftMerger.MergeController.Instance.CanDrag = true;
            WaveController.Instance.CanSpawnWave = false;
            // If several boxes are active, each gets a handler and a finger animation; the first
            // box opened completes the step and every handler is removed.
            foreach (var aircraft in AircraftController.Instance.Aircrafts)
            {
                // If no aircraft has an active box, no handler is attached and completed stays
                // false, so the session stays on this step.
                if (aircraft.BoxIsActive())
                {
                    // _aircraft ends up as the last aircraft with an active box.
                    _aircraft = aircraft;
                    TutorialController.Instance.ShowFingerClickAnim(aircraft.CachedTransform, 1, true);
                    _aircraft.OnBoxOpened += CompleteStep;
                }
            }
        }

        private void CompleteStep()
        {
            foreach (var aircraft in AircraftController.Instance.Aircrafts)
            {
                // Removing a handler from an aircraft that never had it has no effect, so going
                // over every aircraft covers all the ones that were subscribed.
                aircraft.OnBoxOpened -= CompleteStep;
            }
            completed = true;
            TutorialController.Instance.StopFingerAnim();
        }

        public override bool IsStepDone()
        {
            return completed;
        }

        public override void OnStepFinish()
        {
            Session.OnStepComplete();
        }
    }

    public class TutorialStep9 : TutorialStep
    {
        private bool completed;
        private DialogueWindow dialogueWindow;

        public override void OnStepStart()
        {
            // The step is done at once when the damage upgrade's Level is 0 or higher. SkipStep
            // only sets completed, so every control stays as the previous step left it.
            if (UpgradeData.GetUpgradeData(UpgradeConfigManager.Instance.GetByType(UpgradeType.Damage)).Level >=
                0)
            {
                SkipStep();
                return;
            }

            ShopManager.Instance.GetFreeDrop = true;
            BoosterController.Instance.CanSpawnBooster = false;
            // Only the first of the four button flags is true.
            Window.Get<GamePlayWindow>().SetButtonsStatus(true, false, false, false);
            SwiftMerger.MergeController.Instance.CanBuySuggested = true;
            SwiftMerger.MergeController.Instance.CanDrag = true;

            WaveController.Instance.CanSpawnWave = true;
            // The first wave completed after this point stops wave spawning and shows the upgrade
            // dialogue.
            WaveController.Instance.OnWaveCompleted += CompleteWave;
        }

        private void CompleteWave(Wave wave)
        {
            WaveController.Instance.OnWaveCompleted -= CompleteWave;
            WaveController.Instance.CanSpawnWave = false;

            dialogueWindow = Window.Get<DialogueWindow>();
            dialogueWindow.ShowDialogue("Captain, you have an upgrade available!");
            dialogueWindow.OnDialogueEnd += CompleteStep;
        }

        private void CompleteStep()
        {
            // dialogueWindow holds the window that CompleteWave subscribed to, so the handler is
            // removed from that same instance.
            dialogueWindow.OnDialogueEnd -= CompleteStep;
            completed = true;
        }

        private void SkipStep()
        {
            completed = true;
        }

        public override bool IsStepDone()
        {
            return completed;
        }

        public override void OnStepFinish()
        {
            Session.OnStepComplete();
        }
    }
}
