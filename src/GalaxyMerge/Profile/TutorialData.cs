/*
 * Tracks tutorial progress. Step starts at 0, so ProfileNode.Save stores no node, this one
 * included, until Step is above 7.
 */
using System;
using UnityEngine;

namespace GalaxyMerge.Profile
{
    public class TutorialData : ProfileNode<TutorialData.TutorialDataContainer, TutorialData>
    {
        public override TutorialDataContainer GetDefaultData()
        {
            return new TutorialDataContainer();
        }

        [Serializable]
        public class TutorialDataContainer
        {
            public bool Completed;
            public int Step;
            public bool NewTutorialCompleted = false;
        }
    }
}
