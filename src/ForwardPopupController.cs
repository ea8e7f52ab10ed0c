/*
 * Declares a popup controller subclass that adds nothing to PopupController's behavior.
 */
using UnityEngine;

public class ForwardPopupController : PopupController
{
}
