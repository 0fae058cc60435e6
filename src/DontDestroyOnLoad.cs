/*
 * The first Awake keeps its listed objects across scene loads. Because isExist is static, any
 * later instance destroys its own listed objects instead, so a reloaded scene adds no duplicates.
 */
using UnityEngine;


public class DontDestroyOnLoad : MonoBehaviour
{
    public GameObject[] DontDestroyObjects;
    static bool isExist = false;

    void Awake()
    {
        if (!isExist)
        {
            for (int i = 0; i < DontDestroyObjects.Length; i++)
            {
                DontDestroyOnLoad(DontDestroyObjects[i]);
            }
            isExist = true;
        }
        else
        {
            for (int i = 0; i < DontDestroyObjects.Length; i++)
            {
                Destroy(DontDestroyObjects[i]);
            }
        }
    }
}
