using UnityEngine;

/// <summary>
/// The field camera: it follows the player.
/// </summary>
public class MoveCamera : MonoBehaviour
{
    private const float CAMERA_Z = -10f;

    /// <summary>Puts the camera over the position at once.</summary>
    public void ResetCamera(Vector3 _pos)
    {
        transform.position = new Vector3(_pos.x, _pos.y, CAMERA_Z);
    }

    void LateUpdate()
    {
        MainPlayerController m_main = CharacterManager.Instance.CtrlMain;
        if (m_main == null) { return; }
        ResetCamera(m_main.transform.position);
    }
}
