/*
 * Shows the train module's ToyTrainTachoWheelCount in a text field, rewriting it every frame; the
 * module is looked up in Start.
 */
using UnityEngine;
using TMPro;

public class TachoCounter : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI tachoCounter;

    private ITrainControllerModule trainModule;

	void Start ()
    {
        trainModule = GameEngine.Module<ITrainControllerModule>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        tachoCounter.text = string.Format("TachoCount : {0}", trainModule.ToyTrainTachoWheelCount);
	}
}
