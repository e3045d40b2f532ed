/*
 * Shows, every frame, the current touch positions of two SimpleTouchController instances as x and
 * y values in two Text labels, one for the left controller and one for the right.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoTouches : MonoBehaviour
{
    public Text leftText;
    public Text rightText;
    public SimpleTouchController leftController;
    public SimpleTouchController rightController;

    void Update ()
    {
        leftText.text = "Left Touch:" +
                        "\nx: " + leftController.GetTouchPosition.x +
                        "\ny: " + leftController.GetTouchPosition.y;

        rightText.text = "Right Touch:" +
                         "\nx: " + rightController.GetTouchPosition.x +
                         "\ny: " + rightController.GetTouchPosition.y;
    }
}
