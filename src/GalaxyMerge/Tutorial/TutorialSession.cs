/*
 * Runs a tutorial as a queue of steps. Prepare copies the subclass's Steps list into the queue and
 * starts the first step. Each Update call polls the current step, and once IsStepDone returns true
 * it finishes that step and starts the next. When the queue is empty, OnSessionFinish runs and
 * Update does nothing further.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalaxyMerge.Tutorial
{
    public abstract class TutorialSession
    {
        private readonly Queue<TutorialStep> _steps = new();
        protected TutorialStep _currentStep;

        protected List<TutorialStep> Steps = new();

        public abstract void OnSessionStart();
        public abstract void OnSessionFinish();
        public abstract void OnStepComplete();

        public void Update()
        {
            if (_currentStep != null)
            {
                if (_currentStep.IsStepDone())
                {
                    // At most one step advances per Update call, so a step that is done at once in
                    // OnStepStart moves on at the following call.
                    ProceedToNextStep();
                }
            }
        }

        public void Prepare()
        {
            _steps.Clear();
            foreach (var step in Steps)
            {
                _steps.Enqueue(step);
            }

            ProceedToNextStep();
            OnPrepare();
        }

        public void OnPrepare()
        {
            
        }

        protected void ProceedToNextStep()
        {
            if (_currentStep != null) _currentStep.OnStepFinish();

            _currentStep = null;

            // With an empty Steps list, Prepare reaches this straight away and the session
            // finishes before OnPrepare runs.
            if (_steps.Count == 0)
            {
                OnSessionFinish();
                return;
            }

            _currentStep = _steps.Dequeue();
            _currentStep.OnStepStart();
            Debug.Log("Step proceeded");
        }
    }

    public abstract class TutorialStep
    {
        public TutorialStep()
        {
        }

        /// <summary>
        /// Session is set only here or through the field, and a step that calls Session in
        /// OnStepFinish needs it set before then.
        /// </summary>
        public TutorialStep(TutorialSession session)
        {
            Session = session;
        }

        public TutorialSession Session;
        public abstract void OnStepStart();
        public abstract bool IsStepDone();
        public abstract void OnStepFinish();
    }
}
