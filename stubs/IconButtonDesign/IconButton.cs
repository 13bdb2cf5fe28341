// Stand-in for IconButtonDesign's IconButton (the control library is not served here): a plain Button.
using System.Windows.Controls;

namespace IconButtonDesign
{
    public class IconButton : Button
    {
    }
}
