/*
 * Serializable holder for a text, an image and a settable StartAlpha, with no logic of its own.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalaxyMerge.Managers
{
    [Serializable]
    public class ElementWithAlpha
    {
        public TextMeshProUGUI Text;
        public Image Image;
        public float StartAlpha { get; set; }
     
    }
}
