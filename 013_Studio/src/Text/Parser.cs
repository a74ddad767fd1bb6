/*
 * Fills a template by replacing each "[:key:]" marker with its value from a dictionary, with the
 * template read from a file or given as a string.
 */
using System.IO;
using System.Collections.Generic;

namespace Studio.Text
{
    public class Parser
    {
        public static string ParseFile(string filePath, Dictionary<string, string> keyValuePair)
        {
            if (File.Exists(filePath) == false)
                throw new FileNotFoundException("File " + filePath + " cannot be found");

            string text = File.ReadAllText(filePath);
            return ParseString(text, keyValuePair);
        }

        public static string ParseString(string input, Dictionary<string, string> keyValuePair)
        {
            foreach (string key in keyValuePair.Keys)
            {
                string oldText = "[:" + key + ":]";
                string newText = keyValuePair[key];
                // Keys are applied one after another, so a value that contains a later key's
                // marker is replaced too. For example, {"name": "Ann"} turns "Hi [:name:]" into
                // "Hi Ann".
                input = input.Replace(oldText, newText);
            }

            return input;
        }
    }
}
