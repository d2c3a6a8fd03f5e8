// Stand-in for Photon PUN, which no registry serves: only the base class that Dice derives from.
// It connects to nothing.
namespace Photon.Pun
{
    public class MonoBehaviourPunCallbacks : UnityEngine.MonoBehaviour
    {
    }
}
