/*
 * Reusable message popup whose arguments are a title, a first message and a second message. A
 * message label group is hidden when its text is null or empty, and an empty argument list means
 * the popup is not shown.
 */
using UnityEngine;

public class PopupGenericMessage : PopupBase
{
    [SerializeField]
    protected UILabel m_label_title;

    [SerializeField]
    protected UILabel[] m_label_message_00;

    [SerializeField]
    protected UILabel[] m_label_message_01;

    // PopupBase (abstract) Interface

    public override void show(params object[] args)
    {
        if (args.Length > 0)
        {
            invoke_show(GameHelperTycoon.get_string(args), GameHelperTycoon.get_string(args, 1), GameHelperTycoon.get_string(args, 2), args);
        }
    }

    // Member Functions

    private void invoke_show(string title, string message_00, string message_01, params object[] args)
    {
        UIHelper.set_value(m_label_title, title);
        UIHelper.set_value(m_label_message_00, message_00);
        UIHelper.set_value(m_label_message_01, message_01);

        // Hiding empty groups lets a one-message call leave no blank label behind.
        NGUITools.SetActive(m_label_message_00, !string.IsNullOrEmpty(message_00));
        NGUITools.SetActive(m_label_message_01, !string.IsNullOrEmpty(message_01));

        base.show(args);
    }
}
