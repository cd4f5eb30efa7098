/*
 * Declares a pop-up that uses PopUpBase's button handling and drawing unchanged.
 */
using UnityEngine;

public class PopUpBackgroundPicker : PopUpBase {

}
