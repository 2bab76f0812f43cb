using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows numberToDisplay on the Text of its own object.
/// </summary>
public class NumberDisplay : MonoBehaviour
{
    public int numberToDisplay;

    void Update()
    {
        GetComponent<Text>().text = numberToDisplay.ToString();
    }
}
