/*
 * Holds one static list of pending async results that every service session shares.
 */
using System.Collections.Generic;

namespace Services
{
    public  static class CacheList
    {
        //全局的回调实现类的列表，在执行其他方法的时候回执行列表中回调实现类的回调处理
         public static List<MYAsynResult> list = new List<MYAsynResult>();

    }
}
