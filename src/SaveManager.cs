using UnityEngine;

/// <summary>
/// The saved raft keeps one ProtectedPrefs entry per placed element, keyed "base name|x|y|z", the form
/// FoundationHP gives a loosened block; a name already in that form is its own key.
/// </summary>
public class SaveManager : MonoBehaviour
{
    public void RemoveElement(string name, Vector3 position)
    {
        string key = name.Contains("|") ? name : name.Split('(')[0] + "|" + position.x + "|" + position.y + "|" + position.z;
        ProtectedPrefs.DeleteKey(key);
    }
}
