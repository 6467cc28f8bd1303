/*
 * Holds the top HUD for the scene: Awake finds the money, HP, red flash, pop-up text and HuanDong
 * children of the TopCanvas object by name, ShowPop fades a message out over three seconds, and
 * HpChange flashes red and pulses the HP label.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TopCanvas : MonoBehaviour {
    public static TopCanvas instance;
    public Transform topCanvas;
    public Text moneyText;
    public Text hpText;
    public Image red;
    public Text popText;
    public GameObject HuanDong;

    void Awake () {
        // Only the first instance registers itself; later copies still bind their own fields.
        if (instance == null) {
            instance = this;
        }
        topCanvas = GameObject.Find ("TopCanvas").transform;
        moneyText = topCanvas.Find ("MoneyText").GetComponent<Text> ();
        hpText = topCanvas.Find ("HpText").GetComponent<Text> ();
        red = topCanvas.Find ("Red").GetComponent<Image> ();
        HuanDong = topCanvas.Find ("HuanDong").gameObject;
        popText = topCanvas.Find ("PopText").GetComponent<Text> ();
    }

    public void ShowPop (string pop) {
        popText.text = pop;
        // Alpha goes back to 1 first so each new message starts fully visible even if an earlier
        // fade is unfinished.
        popText.color = new Color (popText.color.r, popText.color.g, popText.color.b, 1);
        popText.DOFade (0, 3);
    }

    public void HpChange (int hp) {
        red.transform.SetAsLastSibling ();
        // Red is moved last so it draws over its sibling UI; the flash runs on unscaled time.
        red.DOFade (0.8f, 0.1f).SetUpdate (true).OnComplete (() => { red.DOFade (0, 0.1f).SetUpdate (true); });
        hpText.transform.DOScale (0.8f, 0.3f).SetUpdate (true).OnComplete (() => { hpText.transform.DOScale (1, 0.3f).SetUpdate (true); });
        hpText.text = "Hp: " + hp;
    }
}
