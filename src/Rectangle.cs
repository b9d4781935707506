/*
 * Holds an element and a board position for a grid cell and shows a number as a Roman numeral.
 */
using UnityEngine;

public class Rectangle : MonoBehaviour {

    public BattleData.Element element
    {
        get;
        set;
    }

    public BattlePos battlePos
    {
        get;
        set;
    }

    public tk2dTextMesh txtNumber;

    public void UpdateNumber(int number)
    {
        // Only 1 to 4 are mapped; any other number leaves the text as it was.
        if(number == 1)
        {
            txtNumber.text = "I";
        }
        else if(number == 2)
        {
            txtNumber.text = "II";
        }
        else if(number == 3)
        {
            txtNumber.text = "III";
        }
        else if(number == 4)
        {
            txtNumber.text = "IV";
        }
    }
}
