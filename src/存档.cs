/*
 * Writes and reads the state of the 单例模式<玩家> singleton as a BinaryFormatter file, keeping the
 * PlayerPrefs key 存档 in step with whether a save exists. Loading runs every named type through an
 * allow-list binder.
 */
using System;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

public class 存档
{
    public static string path=Application.persistentDataPath+"wzhx.txt";
    public static void 读取存档()
    {
        BinaryFormatter bf=new BinaryFormatter();  
        // A type the binder rejects throws SerializationException, and the load stops.
        bf.Binder=new 存档类型限制();
        using(FileStream fileStream=File.Open(path,FileMode.Open)){
            存档类 data=(存档类)bf.Deserialize(fileStream);
            单例模式<玩家>.单例.读档(data);
        }
    }
    public static void 存储存档()
    {
        // This flag marks that a save exists; 删除存档 removes it together with the file.
        PlayerPrefs.SetInt("存档",1);
        存档类 data=new 存档类(单例模式<玩家>.单例);
        BinaryFormatter bf=new BinaryFormatter();  
        FileStream fileStream=File.Create(path);
        bf.Serialize(fileStream,data);
        fileStream.Close();
    }
    public static void 删除存档()
    {
        PlayerPrefs.DeleteKey("存档");
        File.Delete(path);
        单例模式<数据>.单例.首页脚本.更新开始游戏按钮();
    }

    //只允许存档中出现游戏自身的类型、基本类型和泛型集合
    private class 存档类型限制:SerializationBinder
    {
        public override Type BindToType(string assemblyName,string typeName)
        {
            Type type=Type.GetType(typeName+", "+assemblyName);
            if(type==null||!允许(type)){
                throw new SerializationException("存档中含有不允许的类型："+typeName);
            }
            return type;
        }

        /// <summary>
        /// Allows arrays of allowed elements, any type from 存档类's assembly, primitives, enums,
        /// string, decimal, DateTime, and System.Collections.Generic types whose type arguments are
        /// all allowed. For example, List&lt;string&gt;[] passes.
        /// </summary>
        private static bool 允许(Type type)
        {
            if(type.IsArray)return 允许(type.GetElementType());
            if(type.Assembly==typeof(存档类).Assembly)return true;
            if(type.IsPrimitive||type.IsEnum||type==typeof(string)||type==typeof(decimal)||type==typeof(DateTime))return true;
            if(type.IsGenericType&&type.Namespace=="System.Collections.Generic"){
                foreach(Type t in type.GetGenericArguments()){
                    if(!允许(t))return false;
                }
                return true;
            }
            return false;
        }
    }
}
