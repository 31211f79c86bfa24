/*
 * Holds a serialized array of Ground assets and returns the one at an index, or null when the
 * index is at or past its length.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "newGroundSet", menuName = "Pelnevia Industries/Ground Set", order = 161)]
public class GroundPreset : ScriptableObject
{
    [SerializeField]
    private Ground[] m_grounds;

    public Ground GetGround(int index)
    {
        return index >= m_grounds.Length ? null : m_grounds[index];
    }
}
