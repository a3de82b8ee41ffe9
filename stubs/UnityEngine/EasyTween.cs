// Stands in for the EasyTween tween component from the Asset Store; the app only keeps
// references to it.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
}
