// Stand-in for TextMesh Pro (TMPro): text whose changes are printed, and a dropdown's value.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        [SerializeField] private string m_text;

        public string text
        {
            get => m_text;
            set
            {
                if (value == m_text) return;
                m_text = value;
                Debug.Log(name + ": \"" + value + "\"");
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
    }
}
