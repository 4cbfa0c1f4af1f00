/*
 * Dialog outcomes; Ok is a second name sharing OK's value.
 */
namespace ShredderUIWpf.Common.Model
{
    [System.Runtime.InteropServices.Guid("30290380-D35C-4eac-9952-67C85E376E69")]
    public enum MessageBoxResult
    {
        None,
        Yes,
        No,
        OK,
        Cancel,
        Ok = OK
    }
}
