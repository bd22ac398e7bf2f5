/*
 * The keys of one on-screen keyboard panel. Each key button calls OnKeyPressed with its character,
 * which is appended to the actual text; targetInput shows that text, one '*' a character when
 * isPassword.
 */
using TMPro;
using UnityEngine;

public class KeyboardInputManager : MonoBehaviour
{
    public TMP_InputField targetInput;
    public bool isPassword;

    private string actualText = "";

    public void OnKeyPressed(string key)
    {
        actualText += key;
        targetInput.text = isPassword ? new string('*', actualText.Length) : actualText;
    }

    public string GetActualText()
    {
        return actualText;
    }
}
