/*
 * Wires the button at popup/confirmbtn to destroy this view's GameObject, so one click dismisses
 * the entire view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserAgreementView : MonoBehaviour
{
    Button confirmbtn;
    void Awake()
    {
        confirmbtn = gameObject.transform.Find("popup/confirmbtn").GetComponent<Button>();
        confirmbtn.onClick.AddListener(() =>
        {
            GameObject.Destroy(gameObject);
        });
    }
}
