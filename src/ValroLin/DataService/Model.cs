/*
 * Base class for data models identified by an integer id. Lookups and deletes are passed to the
 * injected provider, and the raw JSON can be kept alongside. Equality and hash codes depend only
 * on the id. These batches several Find calls and returns their results in input order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SimpleJSON;
using ValroLin;

namespace ValroLin.DataService {
    public abstract class Model<T> : IModel, IModel<T> where T: class, IModel, new() {
        protected IModelProvider provider;
        protected int            id;
        
        public JSONNode json;

        public Model() {}
        
        public Model(int id) {
            this.id  = id;
        }

        public Model(IModelProvider provider) {
            this.provider  = provider;
        }

        public virtual bool IsValid(string[] requirements, JSONNode json) {
            bool isValid = true;

            // The result is true only if every listed key is present; an empty list yields true.
            foreach (string requirement in requirements) {
                isValid = isValid && (json[requirement] != null);
            }

            return isValid;
        }

        public virtual bool Equals(T other) {
            return (this.id == other.ID);
        }
        
        public override string ToString() {
            return (this.json == null) ? null : this.json.ToString();
        }
        
        public virtual void All(Action <List<T>> callback) {
            if (this.provider == null) {Application.Instance.Throw(this, new StackFrame(true));}
            
            this.provider.All<T>(callback);
        }
        
        public virtual void Find(int id, Action<T> callback) {
            if (this.provider == null) {Application.Instance.Throw(this, new StackFrame(true));}
            
            this.provider.Find<T>(id, callback);            
        }
        
        public virtual void These(ICollection<int> ids, Action <List<T>> callback) {
            if (this.provider == null) {Application.Instance.Throw(this, new StackFrame(true));}
            
            int count   = ids.Count;
            
            // An empty id collection reports null rather than an empty list, and no lookups are
            // started.
            if (count == 0) {
                callback(null);
            }

            T[] items           = new T[count];
            
            // Runs once per lookup result and stores it in its slot. The callback fires only when
            // no slot is still null, so if any lookup yields null, the callback never fires. For
            // ids {7, 3}, if 3 returns first, nothing fires until 7 fills slot 0; the result is
            // then [7's item, 3's item].
            Action <int, T> fillSlot = delegate(int index, T item) {
                items[index] = item;

                for(int i = 0; i < count; i++) {
                    if (items[i] == null) {
                        return;
                    }
                }
                
                List<T> result = new List<T>();

                for(int i = 0; i < count; i++) {
                    result.Add(items[i]);
                }
                
                callback.Invoke(result);
            };
            
            int j = 0;
            
            // Each lookup's callback is built from fillSlot with its position j in iteration
            // order. Duplicate ids get separate slots, so they appear twice in the result.
            foreach (int id in ids) {
                this.provider.Find<T>(id, fillSlot.Curry(j));
                j++;
            }
        }
        
        public virtual void Delete(int id) {
            if (this.provider == null) {Application.Instance.Throw(this, new StackFrame(true));}

            this.provider.Delete<T>(id);
        }

        public int ID {
            get {
                return this.id;
            }
            
            set {
                this.id = value;
            }
        }

        public override bool Equals(System.Object obj) {
            bool isEqual = false;
            // Objects of any other type, or null, compare as not equal.
            T objectAsT = obj as T;

            if (objectAsT != null) {
                isEqual = Equals(objectAsT);
            }
            
            return isEqual;
        }

        public override int GetHashCode() {
            return this.id.GetHashCode();
        }
    }
}
