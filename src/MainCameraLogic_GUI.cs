/*
 * Holds the public GUI style fields and the CurrentSkin that OnGUI passes to EnsureSkinIsSet
 * before it draws the interface.
 */
using UnityEngine;

public partial class MainCameraLogic : MonoBehaviour
{
    public GUIStyle StyleLightNormal;
    public GUIStyle StyleLightNormalNowrap;
    public GUIStyle StyleLightSmall;
    public GUIStyle StyleBlackSemiSmall;
    public GUIStyle StyleBlackSmall;
    public GUIStyle StyleBlackTiny;
    public GUIStyle StyleBlackSemiTiny;
    public GUIStyle StyleChatText;

    public GUISkin CurrentSkin;
}
