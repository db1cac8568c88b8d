// Stand-in for Unity's UI InputField: keeps its text and shows it in its text component;
// onValueChanged fires when the text changes.
using System;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] protected string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        bool m_Focused;

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        void SetText(string value, bool sendCallback)
        {
            if (value == null) value = "";
            if (m_LineType == LineType.SingleLine) value = value.Replace("\0", "").Replace("\n", "").Replace("\t", "");
            if (m_CharacterValidation != CharacterValidation.None)
            {
                var sb = new StringBuilder(value.Length);
                foreach (char c in value) if (Allowed(sb, c)) sb.Append(c);
                value = sb.ToString();
            }
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            UpdateLabel();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        // Whether c may follow what is already kept, under the character rule.
        bool Allowed(StringBuilder kept, char c)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    return char.IsDigit(c) || (c == '-' && kept.Length == 0);
                case CharacterValidation.Decimal:
                    return char.IsDigit(c) || (c == '-' && kept.Length == 0) || (c == '.' && kept.ToString().IndexOf('.') < 0);
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(c);
                case CharacterValidation.Name:
                    return char.IsLetter(c) || c == ' ' || c == '\'' || c == '-';
                case CharacterValidation.EmailAddress:
                    return c > ' ' && c < 127 && c != '(' && c != ')' && c != ',' && c != ':' && c != ';' && c != '<' && c != '>' && c != '[' && c != ']' && c != '\\' && c != '"';
                default:
                    return true;
            }
        }

        void UpdateLabel()
        {
            if (m_TextComponent == null) return;
            m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_Focused = true;
        }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }

        protected override void OnDisable()
        {
            m_Focused = false;
            base.OnDisable();
        }
    }
}
