// Stand-in for the Consolation on-screen debug console: a plain component.
using UnityEngine;

namespace Consolation
{
    public class TestConsole : MonoBehaviour
    {
    }
}
