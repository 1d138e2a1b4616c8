using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace CenterSpace.NMath.MatrixKernel {
    public class MatrixDotNetBlas
    {
        
        public static MatrixDotNetBlas.InitDataBlock nmath_dbim__;
        
        /// <summary>
        /// Empty on purpose: calling it touches the class and so forces the static constructor, and
        /// with it the native data setup, to run.
        /// </summary>
        public static void Init()
        {
        }
        public MatrixDotNetBlas()
        {
        }
        /// <summary>
        /// The static constructor runs once per AppDomain, before first use of any static member,
        /// so creating the block here makes the native data setup happen exactly once.
        /// </summary>
        static MatrixDotNetBlas()
        {
            nmath_dbim__ = new MatrixDotNetBlas.InitDataBlock();
        }
        public class InitDataBlock
        {
            
            public InitDataBlock()
            {
                // Must finish before any native matrix routine runs, since those read the tables
                // it fills.
                Module.DataInit();
            }
        }
    }
}
internal class Module
{
  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void delete(void* p0);

  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe void* @new(uint p0);

  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern void DataInit();

  [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
  [SuppressUnmanagedCodeSecurity]
  public static extern unsafe int h(void* p0, uint p1, void* p2);
}
