using BriteMex.Plugin.Immittance.UI.Print;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance.UI.PrintTemplateHandler
{
    public class TemplatePrint
    {
        public static unsafe void Print(WebBrowser wb, bool promptUser, string templatePath)
        {
            try
            {
                IntPtr piSrcUnk = Marshal.GetIUnknownForObjectInContext(wb.ActiveXInstance);
                IntPtr potemplatePath = Marshal.StringToCoTaskMemAuto(templatePath);
                if (potemplatePath == IntPtr.Zero) throw new System.ArgumentNullException();
                TemplatePrinter.DoTemplatePrint(piSrcUnk.ToPointer(), promptUser, false, (char *)potemplatePath.ToPointer());
                Marshal.FreeCoTaskMem(potemplatePath);

            }
            catch (Exception ex)
            {
                string errMessage = ex.Message;

            }
        }
        public static unsafe void PrintPreview(WebBrowser wb, string templatePath)
        {
            try
            {
                IntPtr piSrcUnk = Marshal.GetIUnknownForObjectInContext(wb.ActiveXInstance);
                IntPtr potemplatePath = Marshal.StringToCoTaskMemAuto(templatePath);
                if (potemplatePath == IntPtr.Zero) throw new System.ArgumentNullException();
                TemplatePrinter.DoTemplatePrint(piSrcUnk.ToPointer(), false, true, (char *)potemplatePath.ToPointer());
                Marshal.FreeCoTaskMem(potemplatePath);

            }
            catch (Exception ex)
            {
                string errMessage = ex.Message;

            }
        }
    }
}
