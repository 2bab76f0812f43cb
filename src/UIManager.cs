/*
 * Exposes its timer object through a static instance that Awake sets.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager instance;
    public GameObject timer;

    void Awake()
    {
        instance = this;
    }
}
