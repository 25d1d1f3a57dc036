/*
 * Tracks whether an object has changed since it was last marked clean. Liquefy arms tracking and
 * clears the flag, then walks members tagged with VolatileAttribute through reflection;
 * Volatilize, called by subclasses, sets the flag only once tracking is armed. The Volatile
 * property reports the object's own flag or, recursively, any tagged member's state. The static
 * methods apply the same member walk to objects that need not derive from this class.
 */
using System;
using System.Collections;
using System.Reflection;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.ObjectModels {
    /// <summary>
    /// Marks a field or property whose VolatileObject value, or array of them, takes part when
    /// volatility is tested or liquefied.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class VolatileAttribute : Attribute {
        public VolatileAttribute() : base() { }
    }

    public class VolatileObject : AutoMarshalByRefObject, ICloneable {
        /// <summary>
        /// Starts unarmed, so Volatilize has no effect until Liquefy is called.
        /// </summary>
        public VolatileObject() : this(false) { }

        public bool Volatile {
            get { return (volatilized || TestMembersVolatility(this)); }
        }

        /// <summary>
        /// Copies only the two tracking flags; state added by a derived type is not copied here.
        /// </summary>
        public virtual object Clone() {
            return new VolatileObject(this);
        }

        public void Liquefy() {
            liquefied = true;
            volatilized = false;

            LiquefyMembers(this);
        }

        public static bool TestVolatility(object obj) {
            if(obj == null) throw new ArgumentNullException();
            return TestMembersVolatility(obj);
        }

        public static void Liquefy(object obj) {
            if(obj == null) throw new ArgumentNullException();
            LiquefyMembers(obj);
        }
        #region Protected and Private
        protected VolatileObject(bool liquefied) {
            this.liquefied = liquefied;
            volatilized = false;
        }

        protected VolatileObject(VolatileObject x) {
            this.liquefied = x.liquefied;
            this.volatilized = x.volatilized;
        }

        /// <summary>
        /// Has no effect before Liquefy: for example, a new instance from the default constructor
        /// stays non-volatile after this call.
        /// </summary>
        protected void Volatilize() {
            if (liquefied) {
                volatilized = true;
            }
        }

        static bool TestMembersVolatility(object owner) {
            ArrayList candidates = GetMemberVolatileObjects(owner);
            foreach(VolatileObject candidate in candidates) if(candidate.Volatile) return true;
            return false;
        }

        static void LiquefyMembers(object owner) {
            ArrayList candidates = GetMemberVolatileObjects(owner);
            foreach(VolatileObject candidate in candidates) candidate.Liquefy();
        }

        /// <summary>
        /// Collects tagged member values that are VolatileObjects, plus the VolatileObject items of
        /// tagged arrays; null members, null items and items of other types are skipped.
        /// </summary>
        static ArrayList GetMemberVolatileObjects(object owner) {
            MemberInfo[] memberInfos = FindMemberVolatileObjects(owner);
            ArrayList objects = new ArrayList();
            foreach(MemberInfo memberInfo in memberInfos) {
                object member = GetValue(owner, memberInfo);
                if(member != null) {
                    VolatileObject vo = member as VolatileObject;
                    if(vo != null) objects.Add(vo);
                    else if(member.GetType().IsArray) {
                        foreach(object item in (Array)member) {
                            vo = item as VolatileObject;
                            if(vo != null) objects.Add(vo);
                        }
                    }
                }
            }
            return objects;
        }

        static object GetValue(object owner, MemberInfo info) {
            if(info is FieldInfo) return ((FieldInfo)info).GetValue(owner);
            if(info is PropertyInfo) return ((PropertyInfo)info).GetValue(owner, null);
            return null;
        }

        static MemberInfo[] FindMemberVolatileObjects(object obj) {
            // Covers public and non-public instance fields and properties, keeping only those that
            // Filter accepts.
            return obj.GetType().FindMembers(MemberTypes.Field | MemberTypes.Property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Filter, null);
        }

        static bool Filter(MemberInfo info, object placeholder) {
            // The attribute is looked up with inherit set, and the member's declared type must be
            // VolatileObject, a subclass of it, or an array whose element type is one of these.
            if(info.GetCustomAttributes(typeof(VolatileAttribute), true).Length == 0) return false;
            if(info is FieldInfo) return Filter(((FieldInfo)info).FieldType);
            if(info is PropertyInfo) return Filter(((PropertyInfo)info).PropertyType);
            return false;
        }

        static bool Filter(Type type) {
            if(type.IsArray) type = type.GetElementType();
            return (type.Equals(criterion) || type.IsSubclassOf(criterion));
        }

        static readonly Type criterion = typeof(VolatileObject);

        bool liquefied, volatilized;
        #endregion
    }
}
