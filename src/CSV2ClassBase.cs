using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

public class CSV2ClassBase
{
    public CSV2ClassBase()
    {

    }

    public void Load(Dictionary<string, string> param)
    {
        foreach (string key in param.Keys)
        {
            SetField(key, param[key]);
        }
    }

    /// <summary>
    /// Column names are matched to public property names, including ones with private setters,
    /// else to public field names. Unknown columns and unlisted types are ignored, and an empty
    /// cell gives 0 or an empty string.
    /// </summary>
    private void SetField(string key, string value)
    {
        PropertyInfo pi = GetType().GetProperty(key, BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);
        bool bNull = string.IsNullOrEmpty(value);

        if (pi == null)
        {
            // Row classes with public fields instead of properties (MysteryBoxItemData) are
            // filled through the field; an empty cell leaves its default.
            FieldInfo fi = GetType().GetField(key, BindingFlags.Instance | BindingFlags.Public);
            if (fi != null && !bNull)
            {
                fi.SetValue(this, System.Convert.ChangeType(value, fi.FieldType));
            }
            return;
        }
        
        if (pi.PropertyType == typeof(int))
        {
            // A non-numeric cell makes Parse throw and aborts the whole load.
            pi.SetValue(this, bNull ?  0 : int.Parse(value), null);
        }
        else if (pi.PropertyType == typeof(string))
        {
            pi.SetValue(this, bNull ? string.Empty : value, null);
        }
        else if (pi.PropertyType == typeof(double))
        {
            pi.SetValue(this, bNull ? 0.0 : double.Parse(value, CultureInfo.InvariantCulture), null);
        }
        else if ((pi.PropertyType == typeof(float)))
        {
            pi.SetValue(this, bNull ? 0.0f : float.Parse(value, CultureInfo.InvariantCulture), null);
        }
        else if (pi.PropertyType == typeof(long))
        {
            pi.SetValue(this, bNull ? 0 : long.Parse(value), null);
        }
    }
}
