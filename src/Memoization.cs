using System;
using System.Collections.Concurrent;

namespace GallaVia
{
   public static class Memoization
   {
      public static Func<T1, TResult> Memoize<T1, TResult>(this Func<T1, TResult> function)
      {
         var mem_table = new ConcurrentDictionary<T1, TResult>();
         return new Func<T1, TResult>(delegate (T1 arg0)
         {
            TResult v;
            if (!mem_table.TryGetValue(arg0, out v))
              mem_table.TryAdd(arg0, v = function(arg0));

            return v;
         });
      }
   }
}
