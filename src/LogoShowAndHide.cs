/*
 * Shows imgPanel for 1.5 seconds once per run. The HealthyGame key marks the panel as shown, so a
 * later Awake destroys it at once, and quitting deletes the key so the next launch shows it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LogoShowAndHide : MonoBehaviour
{
    public GameObject imgPanel;
    private void Awake()
    {
        if (ProtectedPrefs.HasKey("HealthyGame"))
        {
            Destroy(imgPanel);
        }
        else
        {
            StartCoroutine(DesGameObject());
        }
    }
    public IEnumerator DesGameObject()
    {
        yield return new WaitForSeconds(1.5f);
        Destroy(imgPanel);
        ProtectedPrefs.SetInt("HealthyGame",1);
    }
    private void OnApplicationQuit()
    {
        ProtectedPrefs.DeleteKey("HealthyGame");
    }
}
