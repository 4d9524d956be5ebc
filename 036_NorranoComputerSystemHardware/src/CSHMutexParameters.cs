using System;

namespace Norrano.ComputerSystemHardware
{
    /// <summary>
    /// Defination for parameters to create and open a mutex object.
    /// </summary>
    public class CSHMutexParameters : IEquatable<CSHMutexParameters>, ICloneable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CSHMutexParameters()
        {
            // Defaults are owned on creation, no name (so no locking), and an infinite wait (-1).
            InitiallyOwned = true;
            Name = null;
            TimeoutToWait = -1;

        }

        // 指示呼叫執行緒對 Mutex 是否具有初始的所有權。
        // true，將執行緒的 Mutex 結合初始狀態為 Windows 單一同步物件
        // false，則採用不具有已知狀態的程序 Mutex，且需要使用 WaitOne Mutex 下游呼叫。除非預期所有生產者同行呼叫此參數 
        //      擁有一個將 false 傳入 Mutex 建構函式的呼叫之現有命名 mutex，它可以不信任將執行緒的 Mutex 所屬的具體方法。
        //      而不論是否採用它，一個一致執行的呼叫是安全的作業中，此參數
        //      此值是 false，如果在建構函式期間指定的名稱具有系統 Mutex 物件 (命名或匿名的)
        /// <summary>
        /// The parameter indicates whether the calling thread has initial ownership of the mutex.
        /// NOTICE: 
        /// true, the thread combines the mutex with an initial state of locked.
        /// false, the thread does not obtian the mutex.
        /// </summary>
        public bool InitiallyOwned { get; set; }

        /// <summary>
        /// The name of the mutex
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A member-wise copy; the name string is shared, which is harmless because strings are
        /// immutable.
        /// </summary>
        public Object Clone()
        {
            var clone = new CSHMutexParameters()
            {
                InitiallyOwned = InitiallyOwned,
                Name = Name,
                TimeoutToWait = TimeoutToWait
            };
            return clone;
        }

        /// <summary>
        /// If the mutex does not be availeble within the time, the thread will blocked,
        /// and remains this state until be preempted.
        /// By default, the value is -1, which waits infinitely.
        /// </summary>
        public int TimeoutToWait { get; set; }

        /// <summary>
        /// Throws NullReferenceException when other is null. Names are compared case-sensitively
        /// under the invariant culture. Equals(object) and GetHashCode are not overridden.
        /// </summary>
        public bool Equals(CSHMutexParameters other)
        {
            var pass = false;

            var comparision = StringComparison.InvariantCulture;

            if (this.InitiallyOwned != other.InitiallyOwned)
            {
                return pass;
            }

            if (this.TimeoutToWait != other.TimeoutToWait)
            {
                return pass;
            }

            if (String.Compare(this.Name, other.Name, comparision) != 0)
            {
                return pass;
            }
                
            pass = true;
            return pass;
        }
    }
}
