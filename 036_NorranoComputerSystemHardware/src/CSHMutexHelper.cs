using System;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Norrano.ComputerSystemHardware
{
    /// <summary>
    /// Helpers that create or open a system-wide named mutex, giving everyone full control when
    /// this process is the one that creates it.
    /// </summary>
    internal class CSHMutexHelper
    {
        public static void ToParameter(bool initiallyOwned, string resourceMutexName, int millisecondsTimeout, out CSHMutexParameters mutexParameters)
        {
            mutexParameters = new CSHMutexParameters()
                                  {
                                      InitiallyOwned = initiallyOwned,
                                      Name = resourceMutexName,
                                      TimeoutToWait = millisecondsTimeout
                                  };
        }

        /// <summary>
        /// Returns true when the caller may proceed, including when no name is given, so no locking
        /// is done. Returns false when InvalidOperationException is caught or the mutex cannot be
        /// created or opened. Also returns false, with ownMutex null,
        /// when the wait times out.
        /// </summary>
        public static bool MutexWaitOne(CSHMutexParameters mutexParameter, out Mutex ownMutex)
        {
            bool pass = true;
            ownMutex = null;
            bool createdNew;

            // 傳入名稱為 空字串 或者 為 null 時，不作同步操作。
            if (string.IsNullOrEmpty(mutexParameter.Name) || string.IsNullOrWhiteSpace(mutexParameter.Name))
            {
                // A null, empty or whitespace name leaves ownMutex null, so callers must check it
                // before releasing.
                return pass;
            }

            try
            {
                ownMutex = CreateOrOpenExistingMutex(mutexParameter.InitiallyOwned, mutexParameter.Name, out createdNew);
                if (ownMutex == null)
                {
                    return false;
                }
                // A mutex that already existed is not owned even when InitiallyOwned is true.
                // Likewise, false means nobody owns it yet. In both cases ownership comes only
                // from WaitOne.
                if (mutexParameter.InitiallyOwned == false || createdNew == false)
                {
                    /* * * * * * * * * * * * * * * *
                    //  "Do not lock the objects that this Mutex protects."
                    //  Reference:
                    //      https://msdn.microsoft.com/zh-tw/library/system.threading.mutex(v=vs.110).aspx
                    * * * * * * * * * * * * * * * */
                    if (ownMutex.WaitOne(mutexParameter.TimeoutToWait, false) == false)
                    {
                        // Timed out: not owned, so no mutex is handed back for the caller to release.
                        ownMutex.Close();
                        ownMutex = null;
                        pass = false;
                    }
                }
            }
            catch (AbandonedMutexException awayEx)
            {
                Debug.WriteLine("The thread that holds the {0} mutex has exited without releasing the mutex.", mutexParameter.Name);
                Debug.WriteLine(awayEx.ToString());

                // The wait still acquires an abandoned mutex, so work continues while the
                // protected state may be inconsistent.
                pass = true;
            }
            catch (InvalidOperationException invalidModeEx)
            {
                Debug.WriteLine(invalidModeEx.Message);

                pass = false;
            }

            return pass;
        }

        /// <summary>
        /// Try to open existing mutex firstly.
        /// If failed, then create a new.
        /// </summary>
        /// <param name="initiallyOwned">Indidcates whether the calling thread want an inital ownership of the mutex object.</param>
        /// <param name="name">The specified name of the mutex object.</param>
        /// <returns>Returns a system mutex object.</returns>
        public static Mutex CreateOrOpenExistingMutex(bool initiallyOwned, string name)
        {
            // Tries the constructor first and opens the existing mutex only when access is denied.
            // Returns null if both attempts fail.
            Mutex created = null;

            // Case: 若 `Instance` 之 Accss control list 已被覆寫，導致當前使用者 
            //  無法對其進行修改存取（WaitOne、Close、Release），呼叫端可考慮以下方案
            try
            {
                created = new Mutex(initiallyOwned, name);
            }
            catch (UnauthorizedAccessException)
            {
                try
                {
                    created = Mutex.OpenExisting(name);
                }
                catch (Exception ex2)
                {
                    Debug.WriteLine(ex2.Message);
                }
            }

            return created;
        }

        /// <summary>
        /// Returns null when the mutex exists but the ACL denies access. It also returns null for
        /// any other OpenExisting failure apart from a missing mutex, since those exceptions
        /// propagate instead.
        /// </summary>
        public static Mutex CreateOrOpenExistingMutex(bool initiallyOwned, string newMutextName, out bool createdNew)
        {
            Mutex created = null;
            
            var hitExisted = false;
            // Case: 當前使用者若無存取 Mutex 之 Access Control List 權限時，
            //          `Mutex.OpenExisting` 將會拋出 `UnauthorizedAccessException`
            var meetAccessEx = false;
            createdNew = false;
            try
            {
                // Opening first keeps an existing mutex's ACL untouched. Recreating it here could
                // change the access that other programs rely on.
                created = Mutex.OpenExisting(newMutextName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                hitExisted = true;
            }
            catch (UnauthorizedAccessException)
            {
                meetAccessEx = true;
            }

            if (hitExisted)
            {
                // Reached only when no mutex of that name exists. Another process may still create
                // it in between, in which case createdNew comes back false.
                created = CreateWorldSidMutex(initiallyOwned, newMutextName, out createdNew);
            }
            else
            {
                //  重複用相同權限之 Mutex 時，應避免重新設定 Mutex，否則將干擾其他 app 的工作排程
                /* ||||||||||||||||||||||||||||||||||||||||||||||||
                //  WAR
                //      Don't need to CreateWorldSidMutex here.
                ||||||||||||||||||||||||||||||||||||||||||||||||*/
            }

            return created;
        }

        /// <summary>
        /// Vista 以後之系統，即使當前登入之帳戶為 home system 之管理員（即已是系統管理員、擁有 Electuve 群組權限）
        /// 在程式修改 Mutex 存取控制表後，將變為 Standard user token（即使是使用內建 creator token 執行本範例程式，亦同），
        /// 再來重新執行本範例程式，以 `Mutex.Open` 來開啟已生成一段時候的 Mutex，
        /// 便會拋出 `UnauthorizedAccessException Access rights can be read and written but not modified`，
        /// 然後 "Hit Enter to continue"，意思為 "已經作過修改了"。
        /// 
        /// 如何避免此情況：
        /// % Decide how the `Mutex` is used:
        ///      - local
        ///      - shared from a parent process
        ///      - opened from a well-known name
        /// % If local running multiple instances of this application, 
        ///     then use `Mutex` constructor.
        /// % If need to be shared just within those processes spanned by 
        ///     the hierarchy under this parent, then create the `Mutex` 
        ///     there, and pass a suitable handle down the hierarchy to
        ///     children process.
        /// % If does need to be opened by any processes known only by 
        ///     a well-known name, then use one of the protect hint, 
        ///     like `GetAccessControl` and `GetAccessRules`,
        ///     to ensure those partner processes will be able to open the 
        ///     Mutex.
        /// 
        /// References:
        ///      https://social.msdn.microsoft.com/Forums/vstudio/en-US/4cc55e25-271e-41f4-9a69-c4d70bf25061/mutexopen-unauthorizedaccessexception?forum=netfxbcl
        /// </summary>
        /// <param name="initiallyOwned"></param>
        /// <param name="newMutextName"></param>
        /// <param name="createdNew"></param>
        /// <returns></returns>
        public static Mutex CreateWorldSidMutex(bool initiallyOwned, string newMutextName, out bool createdNew)
        {
            // Creates or opens the mutex with an ACL granting FullControl to the World SID,
            // meaning every user, so other accounts and sessions can wait on it and release it.
            // Returns null on any failure.
            Mutex created = null;
            MutexAccessRule rule = null;
            MutexSecurity security = null;
            createdNew = false;
            try
            {
                /// http://www.codeproject.com/Articles/19629/Obtaining-the-Security-Identifier-from-the-Variou
                var sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                
                security = new MutexSecurity();
                rule = new MutexAccessRule(sid,
                                           MutexRights.FullControl,
                                           AccessControlType.Allow);

                //  [IMPORTANT]
                //      If other users will to access the Mutex, then use this
                security.AddAccessRule(rule);

                created = new Mutex(initiallyOwned, newMutextName, out createdNew, security);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }

            return created;
        }

        public static void ShowSecurity(MutexSecurity security)
        {
            foreach (MutexAccessRule rule in security.GetAccessRules(true,
                                                                     true,
                                                                     typeof(NTAccount)))
            {
                Debug.WriteLine("  {0} {1} {2}",
                                rule.AccessControlType,
                                rule.MutexRights,
                                rule.IdentityReference.Value);
            }
        }
    }
}
