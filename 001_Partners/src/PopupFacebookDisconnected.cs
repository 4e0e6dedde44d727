/*
 * Error popup whose first argument is the message. invoke_show writes the message into the label
 * before showing, and an empty argument list means the popup is not shown.
 */
using UnityEngine;

public class PopupFacebookDisconnected : PopupBase
{
    [SerializeField]
    private UILabel m_label_error;

    // PopupBase (abstract) Interface

    public override void show(params object[] args)
    {
        if (args.Length > 0)
        {
            invoke_show(GameHelperTycoon.get_string(args), args);
        }
    }

    // Member Functions

    private void invoke_show(string error_message, params object[] args)
    {
        UIHelper.set_value(m_label_error, error_message);
        base.show(args);
    }
}
