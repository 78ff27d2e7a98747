/*
 * Class with no members and, unlike the config rows, no Serializable attribute.
 */
using Newtonsoft.Json;
using SwiftGoogleSheetParser;
using UnityEngine;

namespace GalaxyMerge.Configs {
    public class WaveInfo { }
}
