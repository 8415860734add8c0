/*
 * Parameterless callback raised when the back key is pressed.
 */
namespace CalbeVio.Infrastructure
{
    public delegate void OnBackKeyPressedDelegate();
}
