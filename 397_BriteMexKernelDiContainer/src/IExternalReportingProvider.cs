/*
 * Declares the singleton reporting contract: callers list supported template extensions, query a
 * title and description, print or print to a PDF stream, and read the last failure.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace BriteMex.Kernel.DiContainer
{
	public interface IExternalReportingProvider : IGlobalSingletonDependency
	{
		System.Collections.Generic.IEnumerable<string> SupportedReportTemplateExtensions { get; }
		string GetTitle(string reportTemplateName);
		string GetDescription(string reportTemplateName);
		bool Print(string reportTemplateName, IPrintConditions printConditions);
		System.IO.Stream PrintToPdf(string reportTemplateName, IPrintConditions printConditions);
		System.Exception GetLastError { get; }
	}
}
