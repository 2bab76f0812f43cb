/*
 * Holds the player's audio settings and applies them every frame. The master level steps through
 * 1, 0.5 and 0, and music and sound effects each have an on/off switch. UI buttons call the three
 * Change methods, which move a setting on and swap that button's sprite. Update then sets the
 * volume of this object's AudioSource for music and of the GameManager's AudioSource for effects.
 * The object is kept alive across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Static handle, set in Start, that other scripts use to reach these settings.
    /// </summary>
    public static AudioManager instance;
    /// <summary>
    /// Besides its own steps, this is the volume given to whichever source is switched on.
    /// </summary>
    public float masterVolume = 1f;
    /// <summary>
    /// Only 1 (on) or 0 (off) are handled here and in SFXVolume.
    /// </summary>
    public float musicVolume = 1f;
    public float SFXVolume = 1f;
    /// <summary>
    /// The indexes match the settings: for master, 0, 1 and 2 show 1, 0.5 and 0; for music and SFX,
    /// 0 is on and 1 is off.
    /// </summary>
    public List<Sprite> masterSprites = new List<Sprite>();
    public List<Sprite> musicSprites = new List<Sprite>();
    public List<Sprite> SFXSprites = new List<Sprite>();

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

    }

    // Update is called once per frame
    private void Update()
    {
        
        // Music plays at the master level only while it is switched on; when off it is silent
        // whatever the master level.
        if (musicVolume == 1)
        {
            GetComponent<AudioSource>().volume = masterVolume;
        }
        else
        {
            GetComponent<AudioSource>().volume = 0f;
        }
        
        // GameManager may not exist yet, so the effects source is set only when it does.
        if(GameManager.instance != null)
        {
            if(SFXVolume == 1)
            {
                GameManager.instance.GetComponent<AudioSource>().volume = masterVolume;
            }
            else
            {
                GameManager.instance.GetComponent<AudioSource>().volume = 0f;
            }
        }
    }

    /// <summary>
    /// Each call steps 1 to 0.5, 0.5 to 0 and 0 back to 1; any other value is left as it is.
    /// </summary>
    public void MasterChange()
    {
        if (masterVolume == 1)
        {
            // The button is looked up by name, so the active scene must hold an object called
            // VolumeButton with an Image.
            GameObject.Find("VolumeButton").GetComponent<Image>().sprite = masterSprites[1];
            masterVolume = 0.5f;
        }
        else if (masterVolume == 0.5f)
        {
            GameObject.Find("VolumeButton").GetComponent<Image>().sprite = masterSprites[2];
            masterVolume = 0f;
        }
        else if (masterVolume == 0)
        {
            GameObject.Find("VolumeButton").GetComponent<Image>().sprite = masterSprites[0];
            masterVolume = 1f;
        }
        
    }

    public void MusicChange()
    {
        if(musicVolume == 1)
        {
            GameObject.Find("MusicButton").GetComponent<Image>().sprite = musicSprites[1];
            musicVolume = 0f;
        }
        else if (musicVolume == 0)
        {
            GameObject.Find("MusicButton").GetComponent<Image>().sprite = musicSprites[0];
            musicVolume = 1f;
        }
    }

    public void SFXChange()
    {
        if (SFXVolume == 1)
        {
            GameObject.Find("SFXButton").GetComponent<Image>().sprite = SFXSprites[1];
            SFXVolume = 0f;
        }
        else if (SFXVolume == 0)
        {
            GameObject.Find("SFXButton").GetComponent<Image>().sprite = SFXSprites[0];
            SFXVolume = 1f;
        }
    }
}
