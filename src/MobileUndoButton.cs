/*
 * A mobile button that uses the base visibility rule unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileUndoButton : MobileButton
{

}
