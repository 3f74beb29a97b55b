/*
 * Data types and string helpers for quick actions. DynamicShortcut and DynamicShortcutList write a
 * fixed JSON layout and read it back with a hand-written character scanner, and StringHelpers
 * escapes and unescapes string values. QuickActionsPlugin keeps a static pending action that can
 * be read and cleared. It reports no support, and its shortcut methods return new empty lists
 * without using their arguments.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class QuickAction
{
    public string type;
    public bool isAwakeFromBackground;

    public QuickAction()
    {
    }

    public override string ToString()
    {
        // Throws if type is null, because its Length is read.
        return string.Format("  Type: {0} (length: {1})\n  isAwakeFromBackground: {2}", type, type.Length, isAwakeFromBackground);
    }
}

[Serializable]
public class DynamicShortcut
{
    public string type;
    public string image;
    public string title;
    public string subtitle;
    public UIApplicationShortcutIconType icon = UIApplicationShortcutIconType.None;

    /// <summary>
    /// Serializes object to Json format
    /// </summary>
    /// <returns>The serialized object.</returns>

    public string ToJson()
    {
        // Key order matters, because FromJson patches the text by the keys next to icon. Icon is
        // written as a bare number, and null or empty strings become empty values.
        return string.Format("{{\"type\":\"{0}\",\"icon\":{1},\"image\":\"{2}\",\"title\":\"{3}\",\"subtitle\":\"{4}\"}}", StringHelpers.ToJsonString(type), (int)icon, StringHelpers.ToJsonString(image), StringHelpers.ToJsonString(title), StringHelpers.ToJsonString(subtitle));
    }

    /// <summary>
    /// Desiralizes single Json element
    /// </summary>
    /// <returns>The desiralized object</returns>
    /// <param name="shortcut">Shortcut to fill with data</param>
    /// <param name="propertyName">Property name</param>
    /// <param name="propertyValue">Property value</param>
    public static void SetProperty(DynamicShortcut shortcut, string propertyName, string propertyValue)
    {
        // Unknown names are ignored, and non-numeric icon text makes int.Parse throw.
        switch (propertyName)
        {
            case "type":
                shortcut.type = StringHelpers.FromJsonString(propertyValue);
                break;
            case "icon":
                shortcut.icon = (UIApplicationShortcutIconType)int.Parse(propertyValue);
                break;
            case "image":
                shortcut.image = StringHelpers.FromJsonString(propertyValue);
                break;
            case "title":
                shortcut.title = StringHelpers.FromJsonString(propertyValue);
                break;
            case "subtitle":
                shortcut.subtitle = StringHelpers.FromJsonString(propertyValue);
                break;
        }
    }

    /// <summary>
    /// Desiralizes Json formatted string to DynamicShortcut object
    /// </summary>
    /// <returns>The object</returns>
    /// <param name="json">Json.</param>
    public static DynamicShortcut FromJson(string json)
    {
        const char START = '\"';

        const int PROP_NAME_WAIT = 0;
        const int PROP_NAME_ACC = 1;
        const int PROP_VALUE_WAIT = 2;
        const int PROP_VALUE_ACC = 3;

        var result = new DynamicShortcut();

        // Wraps the bare icon number in quotes so every value is quoted; for example,
        // "icon":3,"image" becomes "icon":"3","image". This only works when image directly follows
        // icon.
        json = json.Replace("\"icon\":", "\"icon\":\"");
        json = json.Replace(",\"image\":", "\",\"image\":");
            
        // Four states: wait for a quote, read the name up to its closing quote, wait for the
        // value's opening quote, then read the value and store it.
        var desiralizingState = PROP_NAME_WAIT;

        var propName = string.Empty;
        var propValue = string.Empty;
        // Whether the character before is a backslash that escapes this one.
        var escaped = false;

        var sb = new StringBuilder();

        var chars = json.ToCharArray();
        var charsLength = chars.Length;

        for (var i = 0; i < charsLength; i++)
        {
            switch (desiralizingState)
            {
                case PROP_NAME_WAIT:
                    // Escapes are not checked here, so any quote opens a name.
                    if (chars[i] == START)
                    {
                        sb.Length = 0;
                        desiralizingState = PROP_NAME_ACC;
                    }
                    break;
                case PROP_NAME_ACC:
                    // An escaped quote belongs to the text.
                    if (chars[i] == START && !escaped)
                    {
                        propName = sb.ToString();

                        // flush
                        sb.Length = 0;

                        desiralizingState = PROP_VALUE_WAIT;
                    }
                    else
                        sb.Append(chars[i]);
                    break;
                case PROP_VALUE_WAIT:
                    if (chars[i] == START)
                    {
                        // flush
                        sb.Length = 0;

                        desiralizingState = PROP_VALUE_ACC;
                    }
                    break;
                case PROP_VALUE_ACC:
                    if (chars[i] == START && !escaped)
                    {
                        propValue = sb.ToString();

                        // flush
                        sb.Length = 0;

                        desiralizingState = PROP_NAME_WAIT;

                        // The raw text still holds its backslashes, and FromJsonString removes
                        // them inside SetProperty.
                        SetProperty(result, propName, propValue);
                    }
                    else
                        sb.Append(chars[i]);

                    break;
            }
            // A backslash escapes the next character only if it is not escaped itself. In a\\" the
            // second backslash is escaped, so the quote ends the value.
            escaped = !escaped && chars[i] == '\\';
        }

        return result;
    }

    public override string ToString()
    {
        return ToJson();
    }
}

public class StringHelpers
{
    public static string ToJsonString(string s)
    {
        // Null and empty both give an empty string, so a null field reads back as empty.
        if (string.IsNullOrEmpty(s))
            return string.Empty;

        var c = '\0';

        var len = s.Length;
        // Four spare characters of capacity for escapes; the builder grows if more are needed.
        var sb = new System.Text.StringBuilder(len + 4);

        for (var i = 0; i < len; i++)
        {
            c = s[i];

            switch (c)
            {
                case '"':
                case '\\':
                    sb.Append('\\');
                    sb.Append(c);
                    break;
                // Forward slash is escaped too, which JSON permits.
                case '/':
                    sb.Append('\\');
                    sb.Append(c);
                    break;
                case '\b':
                    sb.Append("\\b");
                    break;
                case '\t':
                    sb.Append("\\t");
                    break;
                case '\n':
                    sb.Append("\\n");
                    break;
                case '\f':
                    sb.Append("\\f");
                    break;
                case '\r':
                    sb.Append("\\r");
                    break;
                default:
                    sb.Append(c);
                    break;
            }
        }

        return sb.ToString();
    }

    public static string FromJsonString(string s)
    {
        if (string.IsNullOrEmpty(s))
            return string.Empty;

        // Undoes the escapes ToJsonString writes. For example, a\\b reads back as a\b and \n as a
        // new line.
        return System.Text.RegularExpressions.Regex.Unescape(s);
    }
}

[Serializable]
public class DynamicShortcutList
{
    public List<DynamicShortcut> shortcuts;

    public DynamicShortcutList( ) {

    }

    /// <summary>
    /// Serializes object to Json format
    /// </summary>
    /// <returns>The serialized object.</returns>
    public string ToJson()
    {
        // Objects are joined with bare commas, the exact layout FromJson splits on.
        var json = new StringBuilder("{\"shortcuts\":[");

        for (int i = 0; i < shortcuts.Count; i++)
        {
            if (i > 0) json.Append(",");
            json.Append(shortcuts[i].ToJson());
        }

        json.Append("]}");

        return json.ToString();
    }

    /// <summary>
    /// Desiralizes Json formatted string to DynamicShortcutList object
    /// </summary>
    /// <returns>The object</returns>
    /// <param name="json">Json.</param>
    public static DynamicShortcutList FromJson(string json)
    {
        var newShortcuts = new List<DynamicShortcut>();

        // Expects this exact layout with no whitespace, cutting off the fixed prefix and the
        // two-character suffix by position.
        var shift = "{\"shortcuts\":[".Length;

        // For example, {"shortcuts":[]} leaves an empty string and gives an empty list.
        json = json.Substring(shift, json.Length - shift - 2);

        if (json.Length > 0)
        {
            // Drops the outer braces of the first and last objects so splitting on },{ leaves bare
            // bodies; for example, {a},{b} becomes a and b.
            json = json.Substring(1, json.Length - 2);

            var shortcuts = json.Split(new string[] { "},{" }, System.StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < shortcuts.Length; i++)
                newShortcuts.Add(DynamicShortcut.FromJson(shortcuts[i]));
        }

        return new DynamicShortcutList() { shortcuts = newShortcuts };
    }

    public override string ToString()
    {
        return ToJson();
    }
}

public class QuickActionsPlugin : MonoBehaviour
{
    // -------------------------------------
    // Statics
    // -------------------------------------

    // Quick action stuff

    private static QuickAction shortcut;

    public static QuickAction GetShortcut()
    {
        return shortcut;
    }

    public static QuickActionSupportState GetSupportState()
    {
        return QuickActionSupportState.NoSupport;
    }

    public static void ClearShortcut()
    {
        shortcut = null;
    }

    public static List<DynamicShortcut> SetDynamicShortcuts(List<DynamicShortcut> shortcuts)
    {
        return new List<DynamicShortcut>();
    }

    public static List<DynamicShortcut> GetDynamicShortcuts() {
        return new List<DynamicShortcut>();
    }
}
