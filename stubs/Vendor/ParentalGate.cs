// Stand-in for the vendor parental gate (prefab Resources/LEGO/ParentalGate): a random arithmetic question the user answers.
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LEGO.Core.UI.ParentalGate
{
    /// <summary>
    /// Guard shows the gate with a new question. OK resolves IsParent for the right answer and
    /// IsChild for any other; Close resolves UserCancelled. Either way the gate hides, ready to
    /// guard again.
    /// </summary>
    public class ParentalGate : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _questionText;
        [SerializeField]
        private InputField _answerField;
        [SerializeField]
        private Button _okButton;
        [SerializeField]
        private Button _closeButton;

        private int _answer;
        private Promise<Result> _promise;

        private void Awake()
        {
            _okButton.onClick.AddListener(OnOkClicked);
            _closeButton.onClick.AddListener(() => Finish(Result.UserCancelled));
        }

        public IPromise<Result> Guard()
        {
            int a = UnityEngine.Random.Range(2, 10);
            int b = UnityEngine.Random.Range(2, 10);
            if ((QuestionType)UnityEngine.Random.Range(0, 2) == QuestionType.Multiplication)
            {
                _answer = a * b;
                _questionText.text = string.Format("What is {0} x {1}?", a, b);
            }
            else
            {
                _answer = b;
                _questionText.text = string.Format("What is {0} / {1}?", a * b, a);
            }
            _answerField.text = string.Empty;
            gameObject.SetActive(true);
            _promise = new Promise<Result>();
            return _promise;
        }

        private void OnOkClicked()
        {
            int answer;
            bool right = int.TryParse(_answerField.text.Trim(), out answer) && answer == _answer;
            Finish(right ? Result.IsParent : Result.IsChild);
        }

        private void Finish(Result result)
        {
            gameObject.SetActive(false);
            Promise<Result> promise = _promise;
            _promise = null;
            if (promise != null)
            {
                promise.Resolve(result);
            }
        }
    }

    /// <summary>
    /// A full-page gate that ResourcesManager can hold; the game uses ParentalGate.
    /// </summary>
    public class ParentalGatePage : MonoBehaviour
    {
    }
}
