using System;
using System.Diagnostics;
using System.Collections.Generic;

using ValroLin.Internals;
using ValroLin.DataService.Providers;

using SimpleJSON;

namespace ValroLin.DataService.Models
{
    /// <summary>
    /// A model object representing an institution.
    /// </summary>
    public class Institution : Resource<Institution>
    {
        /// <summary>
        /// Set by Init and by the JSON constructor; stays null on the blank and provider
        /// constructors.
        /// </summary>
        protected string uniqueId;
        protected string typeId;
        protected string name;
        protected int categoryId;
        /// <summary>
        /// Stored as 1 or 0 rather than bool so the IsEmpty setter can write the same integer into
        /// the "isEmpty" JSON field. Starts at 1, so a new institution counts as empty.
        /// </summary>
        protected int isEmpty = 1;
        protected HashSet<int> locationIds = new HashSet<int>();

        /// <summary>
        /// Initializes a new blank instance of the <see cref="Institution"/> class.
        /// </summary>
        public Institution() {}

        /// <summary>
        /// Initializes a new blank instance of the <see cref="Institution"/> class with a defined ID.
        /// </summary>
        /// <param name="id">ID of the institution.</param>
        public Institution(int id) : base(id) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="Institution"/> class from a JSON object.
        /// </summary>
        /// <param name="json">JSON object containing information about the institution.</param>
        public Institution(JSONNode json) {

            // Determine the attributes that are required for this object to exist
            string[] attributes = new string[] {
                "inst_id", "unique_id", "name", "typeid"
            };

            // Determine if we were given a valid JSON object containing those requirements
            if (!IsValid(attributes, json)) {
                // Throw is reported but parsing continues below, so an invalid object may still be
                // built with missing fields.
                Application.Instance.Throw(this, new StackFrame(true));
            }

            // Only an explicit "isEmpty" of 0 marks the institution as non-empty; a missing field
            // or any other value leaves it empty.
            bool isEmpty = true;

            if(json["isEmpty"] != null && json["isEmpty"].AsInt == 0){
                isEmpty = false;

            }

            // Parse the json
            this.json = json;
            // this.json must be set before Init, because Init goes through the IsEmpty setter,
            // which writes into json.
            Init(json["inst_id"].AsInt, json["unique_id"], json["name"], json["typeid"], json["profileImg"], isEmpty);

            // Captured for the category callback, which may run after the constructor has
            // returned.
            var self = this;
            JSONArray locations = json["locations"].AsArray;
            var local = Application.Instance.Resolve<LocalProvider>();
            // Build the relationships
            try {
                // Any exception while parsing a location is swallowed, so the locations parsed
                // before the failure are kept and the rest are dropped without notice.
                foreach (JSONNode location in locations) {

                    //stop lat/longs caused problems
                    if (location["profileImg"] == null)
                        continue;

                    Location loc = new Location(location);
                    // BelongsTo adds the location ID to LocationIDs, so this must run before the
                    // location is saved or handed out.
                    loc.BelongsTo(this);
                    local.Save<Location>(loc);

                }
            } catch (System.Exception) {
            }

            // Linking to a category is asynchronous; CategoryID stays 0 until the callback runs.
            this.Resolve<Category>().Find(json["typeid"], delegate (Category category) {
                // If the category was not found, create a new instance of one
                if (category == null) {
                    // A category missing from the store is created from typeid so the institution
                    // always ends up linked to one.
                    category = new Category(json["typeid"]);
                }

                self.BelongsTo(category);
                local.Save<Category>(category);
            });
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Institution"/> class.
        /// </summary>
        /// <param name="id">Database ID of the institution.</param>
        /// <param name="uniqueId">Unique institution identifier (typically a url portion pertaining to this institution).</param>
        /// <param name="name">Name of the institution.</param>
        /// <param name="typeId">Type identifier for institution.</param>
        /// <param name="url">URL location of the cover photo for this institution.</param>
        public Institution(int id, string uniqueId, string name, string typeId, string url, bool isEmpty) {
            Init(id, uniqueId, name, typeId, url, isEmpty);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Institution"/> class.
        /// </summary>
        /// <param name="provider">A provider to use in requests.</param>
        /// <seealso cref="Institution(IModelProvider, IResourceProvider)"/>
        public Institution(IModelProvider provider) : base(provider) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Institution"/> class.
        /// </summary>
        /// <param name="provider">Provider to provide institutions.</param>
        /// <param name="supplier">Provider to provide things like textures and images.</param>
        public Institution(IModelProvider provider, IResourceProvider supplier) : base(provider, supplier) { }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Institution"/> is empty.
        /// Empty institutions are institutions without any locations with tours.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is empty; otherwise, <c>false</c>.
        /// </value>
        public bool IsEmpty {
            // Keeps the integer field and the JSON copy in step so the saved JSON round-trips
            // through the JSON constructor. An institution built without JSON keeps the field only.
            set {
                isEmpty = value ? 1 : 0;
                if (json == null)
                    return;
                var data = new JSONData(isEmpty);
                if(json["isEmpty"] == null)
                    json.Add("isEmpty", data);
                else
                    json["isEmpty"] = data;
            }
            get { return isEmpty == 1; }
        }

        /// <summary>
        /// Gets the unique custom identifier for this institution (used in vanilla webiste / app urls).
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public string UniqueID {
            get { return uniqueId; }
        }

        /// <summary>
        /// Gets the type identifier for this particular institution.
        /// </summary>
        /// <value>
        /// The type identifier.
        /// </value>
        public string TypeID {
            get { return typeId; }
        }

        /// <summary>
        /// Gets the institution`s name.
        /// </summary>
        /// <value>
        /// The name of this institution.
        /// </value>
        public override string Name {
            get { return name; }
        }

        /// <summary>
        /// Gets a set of Location identifiers for this institution.
        /// </summary>
        /// <value>
        /// The Hash Set of identifiers.
        /// </value>
        public HashSet<int> LocationIDs {
            get { return locationIds; }
        }

        /// <summary>
        /// Gets the category identifier.
        /// </summary>
        /// <value>
        /// The category identifier.
        /// </value>
        public int CategoryID {
            get { return categoryId; }
        }

        /// <summary>
        /// Gets the model type for this object.
        /// </summary>
        /// <value>
        /// The model type for this object.
        /// </value>
        public override Model Model {
            get { return Model.Institution;  }
            set { }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Institution"/> class.
        /// </summary>
        /// <param name="id">Database ID of the institution.</param>
        /// <param name="uniqueId">Unique institution identifier (typically a url portion pertaining to this institution).</param>
        /// <param name="name">Name of the institution.</param>
        /// <param name="typeId">Type identifier for the institution.</param>
        /// <param name="url">URL location of the cover photo for this institution.</param>
        protected void Init(int id, string uniqueId, string name, string typeId, string url, bool isEmpty) {
            this.id = id;
            this.uniqueId = uniqueId;
            this.name = name;
            this.typeId = typeId;
            this.imageURL = url;
            // Always resets to empty first, so a value carried over from earlier is never kept
            // when isEmpty is true.
            this.IsEmpty = true;

            if(!isEmpty){          
                this.IsEmpty = false;
            }

        }
 
        /// <summary>
        /// Denotes that a particular location has many.
        /// </summary>
        /// <param name="location">Location.</param>
        /// <seealso cref="Location.BelongsTo(Institution)"/>
        public void HasMany(Location location) {
            location.BelongsTo(this);
        }

        /// <summary>
        /// Retrieves all of the locations that belong to this institution.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="All(System.Action{List{Location}})"/>
        /// <seealso cref="These(System.Action{List{Location}})"/>
        public void Locations(System.Action<List<Location>> callback) {
            Application.Instance.Resolve<Location>().These(LocationIDs, callback);
        }

        /// <summary>
        /// Associates this model to a particular category model.
        /// </summary>
        /// <param name="category">Category.</param>
        public void BelongsTo(Category category) {
            categoryId = category.ID;
            // Also records this institution on the category, so both sides of the link stay
            // consistent. ID must already be set.
            category.InstitutionIDs.Add(ID);
        }

        /// <summary>
        /// Fetchs the category to which this institution belongs.
        /// </summary>
        /// <param name="callback">Callback to be ran following retrieval.</param>
        /// <seealso cref="Find(int, System.Action{T})"/>
        public void Category(System.Action<Category> callback) {
            Application.Instance.Resolve<Category>().Find(CategoryID, callback);
        }
    }
}
