/*
 * Builds up to two uppercase initials from a full name, splitting on spaces and ignoring empty
 * parts.
 */
namespace TelvoFen.Components.Utils;

public class UserUtils
{
    public static string GetTwoFirstLetters(string fullName)
    {
        if (string.IsNullOrEmpty(fullName))
        {
            return string.Empty;
        }
        
        var arrayNames = fullName.Split(' ').Where(x => !string.IsNullOrEmpty(x)).ToArray();

        if (arrayNames.Length == 0)
        {
            return string.Empty;
        }
        
        if (arrayNames.Length > 1){
            var listSize = arrayNames.Take(2);
            // With several names, the first letter of each of the first two is taken: alpha beta
            // gamma gives AB.
            return new string(listSize.Select(c => c[0]).ToArray()).ToUpper();
        }else{
            // A single name gives up to its first two letters: alpha gives AL, x gives X.
            return arrayNames[0].Substring(0, Math.Min(2, arrayNames[0].Length)).ToUpper();
        }
    }


}
