/*
 * Changes a button's key in MyInput.Bindings when they are loaded, and stores it in PlayerPrefs
 * under "Key" plus the button name.
 */
using UnityEngine;

public class KeyBinder
{

    public KeyBinder()
    {
        MyInput.LoadBindings();
    }

    public void SetKey(string button, KeyCode key)
    {
        if(MyInput.Bindings != null)
            MyInput.Bindings[button] = key;
        PlayerPrefs.SetString("Key" + button, key.ToString());
    }

    public string GetKey(string button)
    {
        return MyInput.Bindings[button].ToString();
    }
}
