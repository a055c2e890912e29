/*
 * Puzzle subtype that adds only an empty Awake, so it behaves like the base Puzzle.
 */
using UnityEngine;

public class FirePuzzle : Puzzle
{
    protected void Awake()
    {

    }
}
