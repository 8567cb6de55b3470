/*
 * An empty class with only a no-argument constructor, holding no state.
 */
using UnityEngine;
using System.Security.Cryptography;

public class MenuTool {
    public MenuTool() {
    }
}
