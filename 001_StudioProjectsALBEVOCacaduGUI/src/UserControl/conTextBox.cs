using System.Windows.Forms;

namespace Studio.Projects.ALBEVO.Cacadu.GUI.UserControl
{
    /// <summary>
    /// Pole tekstowe okna głównego, w którym wyświetlane jest jedno pole dowodu rejestracyjnego.
    /// </summary>
    public class conTextBox : TextBox
    {
    }
}
