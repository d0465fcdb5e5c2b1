using UnityEngine;

// Scene roots of the infinite and time attack modes. IAPurchaser only asks whether the scene root
// carries them; the modes themselves are not part of this code.
public class InfiniteModeScene : MonoBehaviour
{
}

public class TimeAttackModeScene : MonoBehaviour
{
}
