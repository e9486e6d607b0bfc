using System.Collections.Generic;
using UnityEngine;
namespace Prirobex
{
    /// <summary>
    /// UnityEngine.Material拡張機能、便利クラス
    /// </summary>
    public static class MaterialExtensions
    {
        /// <summary>
        /// UnityEngine.Shaderのプロパティの名前をIDに変換したものを格納するディクショナリ
        /// </summary>
        static Dictionary<string, int> shaderNameToID_ = new Dictionary<string, int>();
        /// <summary>
        /// Shader名前をIDに変換するメソッド
        /// </summary>
        /// <param name="name">プロパティ名</param>
        /// <returns></returns>
        public static int GetPropertyToID(string name)
        {
            // The two lookups could be merged into one TryGetValue; the cached ID is the one
            // Shader.PropertyToID gives for this name.
            if (shaderNameToID_.ContainsKey(name))
            {
                return shaderNameToID_[name];
            }

            // Property IDs stay fixed while the application runs, so caching them in a static
            // dictionary holds for its lifetime.
            int id = Shader.PropertyToID(name);
            shaderNameToID_.Add(name, id);
            return id;
        }
        /// <summary>
        /// プロパティに指定した名前が存在するか調べるメソッド
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool HasPropertySafe(this Material self, string name)
        {
            // Reports false when the material's current shader lacks the property.
            return self.HasProperty(GetPropertyToID(name));
        }
        /// <summary>
        /// プロパティに指定したIDが存在するか調べるメソッド
        /// </summary>
        /// <param name="id">Shaderのプロパティを数値化したもの</param>
        /// <returns></returns>
        public static bool HasPropertySafe(this Material self, int id)
        {
            return self.HasProperty(id);
        }
        /// <summary>
        /// マテリアルのシェーダーを差し替えるメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="shader"></param>
        public static void ChangeMainTextureSafe(this Material self, Shader shader)
        {
            // Despite the name, this overload replaces the whole shader, not a texture.
            self.shader = shader;
        }
        /// <summary>
        /// テクスチャーをシェーダーのプロパティに指定してバインドするメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="tex"></param>
        public static void ChangeMainTextureSafe(this Material self, Texture tex)
        {
            // mainTexture binds to the shader's main-texture property, whichever property that is.
            self.mainTexture = tex;
        }
        /// <summary>
        /// マテリアルを指定のシェーダーかプロパティに再度適用するメソッド
        /// </summary>
        /// <param name="self"></param>
        public static void ReloadShaderSafe(this Material self)
        {
            //シェーダーの再適応
            Shader tempShader = self.shader;
            // Switching to a different shader and back makes the material re-read the shader; if
            // the Load returns null, the original shader is still restored on the next line.
            self.shader = Resources.Load<Shader>("Shader/DamageEffect");
            self.shader = tempShader;
        }
        /// <summary>
        /// 指定したプロパティの色の情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Color GetColorSafe(this Material self, string name)
        {
            return self.GetColorSafe(GetPropertyToID(name));
        }
        /// <summary>
        /// 指定したプロパティの色の情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id">プロパティを数値化したもの</param>
        /// <returns></returns>
        public static Color GetColorSafe(this Material self, int id)
        {
            // For a property the shader lacks, GetColor gives a default value rather than
            // throwing.
            return self.GetColor(id);
        }
        /// <summary>
        /// 指定したプロパティにプロパティの色の情報を格納するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <param name="c"></param>
        public static void SetColorSafe(this Material self, string name, Color c)
        {
            self.SetColorSafe(GetPropertyToID(name), c);
        }
        /// <summary>
        /// 指定したプロパティにプロパティの色の情報を格納するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id"></param>
        /// <param name="c"></param>
        public static void SetColorSafe(this Material self, int id, Color c)
        {
            // Setting a property the shader lacks stores the value on the material and has no
            // visible effect.
            self.SetColor(id, c);
        }
        /// <summary>
        /// 指定したプロパティのテクスチャー情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Texture GetTextureSafe(this Material self, string name)
        {
            return self.GetTextureSafe(GetPropertyToID(name));
        }
        /// <summary>
        /// 指定したプロパティのテクスチャー情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id">プロパティを数値化したもの</param>
        /// <returns></returns>
        public static Texture GetTextureSafe(this Material self, int id)
        {
            return self.GetTexture(id);
        }
        /// <summary>
        /// 指定したプロパティにテクスチャー情報を格納するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <param name="tex"></param>
        public static void SetTextureSafe(this Material self, string name, Texture tex)
        {
            self.SetTextureSafe(GetPropertyToID(name), tex);
        }
        /// <summary>
        /// 指定したプロパティにテクスチャー情報を格納するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id"></param>
        /// <param name="tex"></param>
        public static void SetTextureSafe(this Material self, int id, Texture tex)
        {
            // A null texture clears the binding for this property.
            self.SetTexture(id, tex);
        }
        /// <summary>
        /// 指定したプロパティのFloat情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static float GetFloatSafe(this Material self, string name)
        {
            return self.GetFloatSafe(GetPropertyToID(name));
        }
        /// <summary>
        /// 指定したプロパティのFloat情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id">プロパティを数値化したもの</param>
        /// <returns></returns>
        public static float GetFloatSafe(this Material self, int id)
        {
            return self.GetFloat(id);
        }
        /// <summary>
        /// 指定したプロパティにFloat情報を格納するメソッドかプロパティに再度適用するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <param name="val"></param>
        public static void SetFloatSafe(this Material self, string name, float val)
        {
            self.SetFloatSafe(GetPropertyToID(name), val);
        }
        /// <summary>
        /// 指定したプロパティにFloat情報を格納するメソッドかプロパティに再度適用するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id"></param>
        /// <param name="val"></param>
        public static void SetFloatSafe(this Material self, int id, float val)
        {
            self.SetFloat(id, val);
        }
        /// <summary>
        /// 指定したプロパティのInt情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetIntSafe(this Material self, string name)
        {
            return self.GetIntSafe(GetPropertyToID(name));
        }
        /// <summary>
        /// 指定したプロパティのInt情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id">プロパティを数値化したもの</param>
        /// <returns></returns>
        public static int GetIntSafe(this Material self, int id)
        {
            // GetInt reads the value as a float and truncates it toward zero.
            return self.GetInt(id);
        }
        /// <summary>
        /// 指定したプロパティにInt情報を格納するメソッドかプロパティに再度適用するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <param name="val"></param>
        public static void SetIntSafe(this Material self, string name, int val)
        {
            self.SetIntSafe(GetPropertyToID(name), val);
        }
        /// <summary>
        /// 指定したプロパティにInt情報を格納するメソッドかプロパティに再度適用するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id"></param>
        /// <param name="val"></param>
        public static void SetIntSafe(this Material self, int id, int val)
        {
            self.SetInt(id, val);
        }
        /// <summary>
        /// 指定したプロパティのベクトル情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Vector4 GetVectorSafe(this Material self, string name)
        {
            return self.GetVectorSafe(GetPropertyToID(name));
        }
        /// <summary>
        /// 指定したプロパティのベクトル情報を取得するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id">プロパティを数値化したもの</param>
        /// <returns></returns>
        public static Vector4 GetVectorSafe(this Material self, int id)
        {
            return self.GetVector(id);
        }
        /// <summary>
        /// 指定したプロパティにベクトル情報を格納するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="name"></param>
        /// <param name="v"></param>
        public static void SetVectorSafe(this Material self, string name, Vector4 v)
        {
            self.SetVectorSafe(GetPropertyToID(name), v);
        }
        /// <summary>
        /// 指定したプロパティにベクトル情報を格納するメソッド
        /// </summary>
        /// <param name="self"></param>
        /// <param name="id"></param>
        /// <param name="v"></param>
        public static void SetVectorSafe(this Material self, int id, Vector4 v)
        {
            self.SetVector(id, v);
        }
    }

}
