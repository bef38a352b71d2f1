using DG.Tweening;
using UnityEngine;

public class ButtonsAniamtion : MonoBehaviour
{

    public ButtonsAniamtion()
    {
    }

    private void OnEnable()
    {
        this.shake();
    }

    private void Update()
    {
    }

    public void shake()
    {
        base.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 1f, 3, 1f);
        base.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
