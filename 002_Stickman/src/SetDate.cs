/*
 * Exposes a static installing flag that nothing here ever sets, so it stays false, and records
 * whether IsInstalling has ever been read.
 */
using System.Security.Principal;
using System.Management;

public class SetDate
{
    static bool m_isInstalling = false;
    static bool m_isInstallingRefered = false;

    public static bool IsInstalling
    {
        get
        {
            m_isInstallingRefered = true;
            return m_isInstalling;
        }
    }
    public static bool IsInstallingRefered
    {
        get
        {
            return m_isInstallingRefered;
        }
    }
}
