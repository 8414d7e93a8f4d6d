/*
 * Marks an installer class for setup tools to run; installing does nothing beyond construction,
 * and uninstalling only defers to the base Installer.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using Microsoft.Win32;

[RunInstallerAttribute(true)]
public class CheckFullVersion : Installer
{

    public CheckFullVersion()
        : base()
    {

    }

    //do action on install
    public override void Install(IDictionary list)
    {
    }

    //do action on uninstall
    public override void Uninstall(IDictionary list)
    {
        base.Uninstall(list);
    }
}
