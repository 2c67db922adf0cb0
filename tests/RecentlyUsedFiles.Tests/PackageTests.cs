/*
 * Tests the package's own wiring without a package site. Reflection stores the DTE in
 * _applicationObject and a new FilesListControl in filesListControl, then calls the private
 * PrepareToolWindow. After that the panel lists the open documents newest first. The fact then
 * opens a document, removes one by its close box and closes the solution, checking that the panel
 * follows each step.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BRIVIVEL.RecentlyUsedFilesVsPackage;
using Xunit;

namespace RecentlyUsedFiles.Tests
{
    /// <summary>
    /// The VS package's handlers, joined by its own PrepareToolWindow. MPF's SetSite needs WPF, so the
    /// test sets the DTE and the control that Initialize and ShowToolWindowCustom would set.
    /// </summary>
    public class PackageTests
    {
        [Fact]
        public void PackageListsTheOpenDocumentsAndFollowsTheEditor()
        {
            using (var host = new Host("Alpha.cs", "Beta.cs", "Gamma.cs"))
            using (var panel = new FilesListControl())
            {
                var package = new RecentlyUsedFilesVsPackagePackage();
                // If either private member is renamed, GetField or GetMethod returns null, and the
                // fact fails at run time rather than at compile time.
                const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
                typeof(RecentlyUsedFilesVsPackagePackage).GetField("_applicationObject", Private).SetValue(package, host.Editor.Dte.Face);
                typeof(RecentlyUsedFilesVsPackagePackage).GetField("filesListControl", Private).SetValue(package, panel);
                typeof(RecentlyUsedFilesVsPackagePackage).GetMethod("PrepareToolWindow", Private).Invoke(package, null);
                Assert.Equal(new[] { "Gamma.cs", "Beta.cs", "Alpha.cs" }, Host.ListedIn(panel));

                host.Editor.Dte.OpenFile(host.Create("Delta.cs"));
                // Index 1 is Gamma, just below the new Delta.
                Host.Raise(Host.EntriesOf(panel)[1].Controls[2], "OnClick", System.EventArgs.Empty);
                Assert.Equal(new[] { "Delta.cs", "Beta.cs", "Alpha.cs" }, Host.ListedIn(panel));
                Assert.DoesNotContain("Gamma.cs", host.Open);

                host.Editor.Dte.CloseSolution();
                Assert.Empty(Host.ListedIn(panel));
            }
        }
    }
}
