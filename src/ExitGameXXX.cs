/*
 * Quits the player through Application.Quit when ExitGGGame is called; the editor ignores that
 * call.
 */
using UnityEngine;

public class ExitGameXXX : MonoBehaviour
{
    public void ExitGGGame()
    {
        Application.Quit();
    }

}
