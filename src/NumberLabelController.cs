/*
 * Clones a template label once per number from 0 to numbersToCreate minus one, all stacked at the
 * template's position. After a half-second warm-up, Update hides every clone and disables itself,
 * leaving only 0 visible. Increment then hides the current label and shows the next one.
 */
using UnityEngine;

public class NumberLabelController : MonoBehaviour {
    [SerializeField] protected UILabel defaultLabel;
    GameObject[] numbers;
    int currentNumber = 0;
    [SerializeField] protected int numbersToCreate = 1000;

    float warmupTime = float.PositiveInfinity;

    void Awake() {
        defaultLabel.text = "0";
        numbers = new GameObject[numbersToCreate];
        numbers[0] = defaultLabel.gameObject;
        for (int i = 1; i < numbersToCreate; i++) {
            UILabel nl = (UILabel)Instantiate(defaultLabel);
            nl.transform.parent = defaultLabel.transform.parent;
            nl.transform.localScale = defaultLabel.transform.localScale;
            nl.transform.position = defaultLabel.transform.position;
            nl.text = i.ToString();
            numbers[i] = nl.gameObject;
        }
        warmupTime = Time.time + 0.5f;
        currentNumber = 0;
    }

    void Update() {
        if (warmupTime < Time.time) {
            for (int i = 1; i < numbersToCreate; i++) {
                numbers[i].SetActive(false);
            }
            // Stops further Update calls, so the hide pass runs once.
            enabled = false;
        }
    }

    public void Increment() {
        currentNumber++;
        // From 0, the first call hides label 0 and shows label 1.
        numbers[currentNumber - 1].SetActive(false);
        numbers[currentNumber].SetActive(true);
    }
}
