// Stand-in for UnityEngine.UI.InputField: its text (kept to characterLimit and the content type's characters),
// onValueChanged on each change, onEndEdit when editing ends; the shown label is kept in textComponent.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IUpdateSelectedHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        protected Text m_TextComponent;
        protected Graphic m_Placeholder;

        ContentType m_ContentType = ContentType.Standard;
        InputType m_InputType = InputType.Standard;
        CharacterValidation m_CharacterValidation = CharacterValidation.None;
        LineType m_LineType = LineType.SingleLine;
        int m_CharacterLimit;
        bool m_ReadOnly;
        char m_AsteriskChar = '*';
        protected string m_Text = string.Empty;
        bool m_AllowInput;

        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        OnValidateInput m_OnValidateInput;

        protected InputField() { }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set { m_Placeholder = value; UpdateLabel(); }
        }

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

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.Standard:
                    case ContentType.Autocorrected:
                        m_InputType = value == ContentType.Autocorrected ? InputType.AutoCorrect : InputType.Standard;
                        m_CharacterValidation = CharacterValidation.None;
                        break;
                    case ContentType.IntegerNumber:
                    case ContentType.Pin:
                        m_LineType = LineType.SingleLine;
                        m_InputType = value == ContentType.Pin ? InputType.Password : InputType.Standard;
                        m_CharacterValidation = CharacterValidation.Integer;
                        break;
                    case ContentType.DecimalNumber:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.Decimal;
                        break;
                    case ContentType.Alphanumeric:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.Alphanumeric;
                        break;
                    case ContentType.Name:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.Name;
                        break;
                    case ContentType.EmailAddress:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Standard;
                        m_CharacterValidation = CharacterValidation.EmailAddress;
                        break;
                    case ContentType.Password:
                        m_LineType = LineType.SingleLine;
                        m_InputType = InputType.Password;
                        m_CharacterValidation = CharacterValidation.None;
                        break;
                }
                UpdateLabel();
            }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set { m_InputType = value; m_ContentType = ContentType.Custom; UpdateLabel(); }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set { m_CharacterValidation = value; m_ContentType = ContentType.Custom; }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            // Unity also switches contentType to Custom when lineType is set on a field whose
            // content type is not Standard or Autocorrected; this stub only stores the value.
            set { m_LineType = value; }
        }

        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public char asteriskChar
        {
            get { return m_AsteriskChar; }
            set { m_AsteriskChar = value; UpdateLabel(); }
        }

        public bool isFocused { get { return m_AllowInput; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            if (value == null) value = "";
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");

            string result;
            if (m_OnValidateInput != null || m_CharacterValidation != CharacterValidation.None)
            {
                // each character goes through validation, as if typed one by one
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < value.Length; i++)
                {
                    if (m_CharacterLimit > 0 && sb.Length >= m_CharacterLimit) break;
                    string soFar = sb.ToString();
                    char c = m_OnValidateInput != null ? m_OnValidateInput(soFar, soFar.Length, value[i]) : Validate(soFar, soFar.Length, value[i]);
                    if (c != 0) sb.Append(c);
                }
                result = sb.ToString();
            }
            else
            {
                result = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            }

            // Because of this second check, a value that validates to the current text raises no
            // onValueChanged; Unity's InputField raises it whenever the incoming string differed.
            if (m_Text == result) return;
            m_Text = result;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        // The character kept when typed at pos of text under the current validation (0: refused).
        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && text.IndexOf('-') < 0) return ch;
                    return (char)0;
                case CharacterValidation.Decimal:
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && text.IndexOf('-') < 0) return ch;
                    if ((ch == '.' || ch == ',') && text.IndexOf('.') < 0 && text.IndexOf(',') < 0) return ch;
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                    return (char)0;
                case CharacterValidation.Name:
                    if (char.IsLetter(ch))
                    {
                        if (pos == 0 || text[pos - 1] == ' ') return char.ToUpper(ch);
                        return char.ToLower(ch);
                    }
                    if (ch == '\'' || ch == ' ')
                    {
                        if (pos > 0 && (text[pos - 1] == ' ' || text[pos - 1] == '\'')) return (char)0;
                        return ch;
                    }
                    return (char)0;
                case CharacterValidation.EmailAddress:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                    if (ch == '@' && text.IndexOf('@') == -1) return ch;
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) != -1) return ch;
                    if (ch == '.' && (pos == 0 || text[pos - 1] != '.')) return ch;
                    return (char)0;
                default:
                    return ch;
            }
        }

        // The label shows the text (asterisks for passwords); the placeholder shows only while the text is empty.
        protected void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                string shown = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
                m_TextComponent.text = shown;
            }
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            // Unity only marks the field to be focused on the next update, and returns early
            // without a textComponent that has a font; here isFocused turns true at once and no
            // textComponent is needed.
            m_AllowInput = true;
        }

        // Ends editing: onEndEdit gets the text (only when editing was going on).
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            // This stub raises onEndEdit on every deactivation; Unity raises it only when a
            // textComponent is set and the field is interactable, and first restores the original
            // text if editing was cancelled.
            m_OnEndEdit.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            // Unity's OnSubmit only schedules activation when unfocused and does nothing when
            // focused; this stub toggles, so a second submit ends editing and raises onEndEdit.
            if (!isFocused) ActivateInputField();
            else DeactivateInputField();
        }

        /// <summary>
        /// Empty in this stub, so keys are never read and the text changes only through text or
        /// SetTextWithoutNotify; Unity's InputField processes key and text input here.
        /// </summary>
        public virtual void OnUpdateSelected(BaseEventData eventData) { }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }
    }
}
