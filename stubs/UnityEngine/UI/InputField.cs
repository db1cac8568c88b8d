// Stand-in for Unity's UI InputField: keeps its text (cut to characterLimit, filtered by the
// content type's character rule) and shows it in its text component; onValueChanged fires when the
// text changes, onEndEdit when editing ends (DeactivateInputField) or when invoked.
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
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] bool m_ReadOnly;
        [SerializeField] protected string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        bool m_Focused;

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }
        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text; }
        }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
        public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool isFocused { get { return m_Focused; } }

        // Setting a content type sets the line type, input type and character rule that go with it.
        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard: Apply(InputType.Standard, CharacterValidation.None); break;
                    case ContentType.Autocorrected: Apply(InputType.AutoCorrect, CharacterValidation.None); break;
                    case ContentType.IntegerNumber: case ContentType.Pin: m_LineType = LineType.SingleLine; Apply(value == ContentType.Pin ? InputType.Password : InputType.Standard, CharacterValidation.Integer); break;
                    case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; Apply(InputType.Standard, CharacterValidation.Decimal); break;
                    case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; Apply(InputType.Standard, CharacterValidation.Alphanumeric); break;
                    case ContentType.Name: m_LineType = LineType.SingleLine; Apply(InputType.Standard, CharacterValidation.Name); break;
                    case ContentType.EmailAddress: m_LineType = LineType.SingleLine; Apply(InputType.Standard, CharacterValidation.EmailAddress); break;
                    case ContentType.Password: m_LineType = LineType.SingleLine; Apply(InputType.Password, CharacterValidation.None); break;
                }
                UpdateLabel();
            }
        }

        void Apply(InputType input, CharacterValidation validation) { m_InputType = input; m_CharacterValidation = validation; }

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

        // Ends editing: onEndEdit fires with the text if the field was being edited.
        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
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
