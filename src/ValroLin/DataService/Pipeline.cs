using ValroLin.Internals;
using ValroLin.DataService.Models;
using ValroLin.DataService.Providers;

namespace ValroLin.DataService
{
    /// <summary>
    /// A stack for a certain type of provider.
    /// </summary>
    public class Pipeline : IPipeline
    {
        /// <summary>
        /// The model and resource heads are kept as given. Null is not checked, so callers get back
        /// exactly what was passed in.
        /// </summary>
        protected IModelProvider head;
        protected IResourceProvider headRes;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pipeline"/> class.
        /// </summary>
        /// <param name="head">Head.</param>
        /// <param name="headRes">Head resource.</param>
        public Pipeline(IModelProvider head, IResourceProvider headRes) {
            this.head = head;
            this.headRes = headRes;
        }

        /// <summary>
        /// Gets the model provider associated with this pipeline.
        /// </summary>
        /// <returns>The provider head.</returns>
        public IModelProvider Model() {
            return head;
        }

        /// <summary>
        /// Gets the resource provider associated with this pipeline.
        /// </summary>
        /// <returns>The resource provider head.</returns>
        public IResourceProvider Resource() {
            return headRes;
        }
    }
}
