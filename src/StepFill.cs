/*
 * Shows a 0–1 value in whole steps on two complementary fill images.
 */
using UnityEngine;
using UnityEngine.UI;

public class StepFill : MonoBehaviour
{
    [SerializeField] private int _steps = 1;
    [SerializeField] private Image _image;
    [SerializeField] private Image _invertedImage;

    public void SetPercentage(float percentage)
    {
        // The cast truncates: with 4 steps, 0.6 gives (int)2.4 = 2, so the fill is 0.5 and the
        // inverse image is 0.5.
        float stepped = (int)(percentage * _steps) * 1f / _steps;
        _image.fillAmount = stepped;
        _invertedImage.fillAmount = 1 - stepped;

    }
}
