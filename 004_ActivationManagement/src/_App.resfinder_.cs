/*
 * Declares an empty internal class named resfinder with no members.
 */
using System.Windows.Forms;
using com.garravan.Client;
using com.garravan.Client.Gui;

internal class resfinder
{
}
