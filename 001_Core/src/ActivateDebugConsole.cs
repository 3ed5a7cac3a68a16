/*
 * Finds a GameDebugConsole in the loaded scene and opens it; does nothing if none is found.
 */
using UnityEngine;

public class ActivateDebugConsole : MonoBehaviour
{
    public void ActivateConsole()
    {
        GameDebugConsole gameDebugConsole = FindObjectOfType<GameDebugConsole>();
        if (gameDebugConsole != null)
        {
            gameDebugConsole.ActivateConsole();
        }
    }
}
