/*
 * Wraps a one-argument function so that each argument's result is computed on its first call and
 * then served from a ConcurrentDictionary captured by the returned delegate.
 */
using System;
using System.Collections.Concurrent;

namespace GallaVia
{
   public static class Memoization
   {
      public static Func<T1, TResult> Memoize<T1, TResult>(this Func<T1, TResult> function)
      {
         var mem_table = new ConcurrentDictionary<T1, TResult>();
         return argument =>
         {
            TResult v;
            if (!mem_table.TryGetValue(argument, out v))
              mem_table.TryAdd(argument, v = function(argument));

            return v;
         };
      }
   }
}
