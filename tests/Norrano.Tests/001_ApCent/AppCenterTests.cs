using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using dmLib;
using Xunit;

namespace Norrano.Tests.AppCenter
{
    using ApCent;   // here, so that App is the App Center's, not the namespace Norrano.App

    /// <summary>
    /// The App Center's App in a domain of its own. Mono has no WPF, so App's type would not load; there its
    /// base class (System.Windows.Application, PresentationFramework) is an empty class made on request, which
    /// lets App's static members run.
    /// </summary>
    public class AppCenterDomain : MarshalByRefObject
    {
        public AppCenterDomain()
        {
            AssemblyBuilder wpf = null;
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                if (!e.Name.StartsWith("PresentationFramework,")) return null;
                if (wpf == null)
                {
                    wpf = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
                    ModuleBuilder module = wpf.DefineDynamicModule("PresentationFramework");
                    module.DefineType("System.Windows.Application", TypeAttributes.Public).CreateType();
                    module.DefineType("System.Windows.StartupEventArgs", TypeAttributes.Public).CreateType();
                }
                return wpf;
            };
        }

        /// <summary>GetMultiLangStr over the language file as OnStartup names it (bin/Lang/eng/data.xml).</summary>
        public string Text(int id, string text)
        {
            App.expFunc.Initial();
            App.multiLangXml = GVar.CurrentPath + "Lang\\eng\\data.xml";
            App.GetMultiLangStr(id, ref text);
            return text;
        }

        /// <summary>The board query of OnStartup: 1 the model, 4 the chipset.</summary>
        public string Board(int sel)
        {
            return Marshal.PtrToStringAnsi(App.BDRGetFunction(sel, null));
        }
    }

    public class AppCenterTests : IDisposable
    {
        readonly AppDomain domain = AppDomain.CreateDomain("ApCent", null,
            new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(AppCenterDomain).Assembly.Location) });
        readonly AppCenterDomain app;

        public AppCenterTests()
        {
            app = (AppCenterDomain)domain.CreateInstanceFromAndUnwrap(typeof(AppCenterDomain).Assembly.Location, typeof(AppCenterDomain).FullName);
        }

        public void Dispose()
        {
            AppDomain.Unload(domain);
        }

        [Fact]
        public void GetMultiLangStr_gives_the_shipped_text_of_an_id_and_keeps_the_callers_text_for_an_absent_one()
        {
            Assert.Equal("LiveUpdate", app.Text(110, ""));
            Assert.Equal("Updates are ready for your computer." + Environment.NewLine + "Click here to install these updates.", app.Text(0, ""));
            Assert.Equal("caller's text", app.Text(9999, "caller's text"));
        }

        /// <summary>From bin/, with no NORRANO_BOARD, the board scan reads stubs/board.ini's [BDR].</summary>
        [Fact]
        public void The_board_query_gives_the_stand_in_boards_model_and_chipset()
        {
            Assert.Equal("SB-Z390 STAND-IN", app.Board(1));
            Assert.Equal("Z390", app.Board(4));
        }
    }
}
