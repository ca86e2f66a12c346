using UnityEngine;

/// <summary>
/// The player picks a bottle or a can. Both buttons call SelectItem and go on to the cola making.
/// </summary>
public class SelectionScene : MonoBehaviour
{
    /// <summary>
    /// 0 for bottles and 1 for cans. Static, so the later scenes read it.
    /// </summary>
    public static int itemNumber;

    /// <summary>
    /// this is used on inspector button click
    /// </summary>
    public void SelectItem(int x)
    {
        itemNumber = x;
    }
}
