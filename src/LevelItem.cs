/*
 * Subclass of GridItem that adds no members of its own.
 */
using UnityEngine;

using PriraDor;

public class LevelItem : GridItem {

}
