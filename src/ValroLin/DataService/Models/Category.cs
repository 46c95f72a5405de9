/*
 * Represents a content category whose id is the integer value of its Names entry; unknown names
 * map to Other. It keeps the set of institution ids in the category and loads those institutions
 * in one batch through the Institution model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using ValroLin;

namespace ValroLin.DataService.Models {
    public class Category: Resource<Category> {
        public enum Names {
            None = 0,
            Mostpopular,
            College,
            Travel,
            Realestate,
            Restaurant,
            Venue,
            Hotel,
            Business,
            Liveevents,
            Other,
            /// <summary>
            /// Count is 11, the number of real entries, as long as it stays last.
            /// </summary>
            Count     // Keep as last
        };
        
        protected Names nameEnum;
        protected HashSet<int> institutionIds = new HashSet<int>();
        
        public Category() {}
        
        public Category(string name) {
            this.Init(name);
        }
        
        public Category(IModelProvider provider): base(provider) {}
        public Category(IModelProvider provider, IResourceProvider supplier): base(provider, supplier) {}

        public Names NameEnum {
            get {
                return this.nameEnum;
            }
        }
        
        public override string Name {
            get {
                return this.nameEnum.ToString();

            }
        }

        public HashSet<int> InstitutionIDs {
            get {
                return this.institutionIds;
            }
        }

        public override ValroLin.Internals.Model Model {
            get {
                return ValroLin.Internals.Model.Category;
            }
            set { }
        }
        
        protected void Init(string name) {
            Type type   = typeof(Names);
            Names theEnum = Names.Other;
            int id = (int)theEnum;

            // The name is checked after capitalization but parsed ignoring case. A name whose
            // capitalized form is "Travel" gives id 3; any other name falls back to Other, id 10.
            if (Enum.IsDefined(type, name.Capitalize())) {
                theEnum     = (Names) Enum.Parse(type, name, true);
                id          = (int)theEnum;
            }
            
            this.id     = id;
            this.nameEnum = theEnum;
        }
        
        /// <summary>
        /// Same mapping as Init, but the object's state is left unchanged.
        /// </summary>
        public int NameToID(string name) {
            Type type      = typeof(Names);
            int  id        = (int)Names.Other;

            if (Enum.IsDefined(type, name.Capitalize())) {
                id             = (int) Enum.Parse(type, name, true);
            }
           
            return id;
        }
        
        public void Find(string name, Action<Category> callback) {
            this.Find(this.NameToID(name), callback);
        }
        
        public void HasMany(Institution institution) {
            institution.BelongsTo(this);
        }

        public void Institutions(Action <List<Institution>> callback) {
            // Follows the These rules, so an empty id set reports null.
            this
            .Resolve<Institution>()
            .These(this.InstitutionIDs, callback);
        } 
    }
}
