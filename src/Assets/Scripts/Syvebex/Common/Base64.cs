/*
 * Converts strings to and from Base64 over their UTF-8 bytes. If a conversion throws, for example
 * on input that is not valid Base64, the input string is returned unchanged and no exception is
 * raised.
 */
using System;
using System.Text;

public class Base64
{

    public static string Encode(string unencryptedString)
    {
        try
        {
        byte[] encPlainTextAsBytes = System.Text.Encoding.UTF8.GetBytes(unencryptedString);
        return System.Convert.ToBase64String(encPlainTextAsBytes);
        }
        catch
        {
            return unencryptedString;
        }
    }

    public static string Decode(string encryptedString)
    {
        try
        {
            byte[] passAsBytes = System.Convert.FromBase64String(encryptedString);
            return System.Text.Encoding.UTF8.GetString(passAsBytes);
        }
        catch
        {
            return encryptedString;
        }
    }

}
