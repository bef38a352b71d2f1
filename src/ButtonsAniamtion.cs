/*
 * Gives a button a short DOTween scale punch each time its object is enabled, starting from unit
 * scale.
 */
using DG.Tweening;
using UnityEngine;

public class ButtonsAniamtion : MonoBehaviour
{

    public ButtonsAniamtion()
    {
    }

    private void OnEnable()
    {
        shake();
    }

    private void Update()
    {
    }

    public void shake()
    {
        transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 1f, 3, 1f);
        transform.localScale = Vector3.one;
    }
}
