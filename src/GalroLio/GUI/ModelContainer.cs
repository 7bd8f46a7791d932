/*
 * Keeps an ordered list of models that expose an ID and raises events when models are added,
 * removed or replaced, so views can follow the collection. Lookups by ID scan the list and take
 * the first match. Nothing prevents two models with the same ID from being stored.
 */
using System.Collections.Generic;
using System.Linq;

namespace GalroLio.GUI
{
    public class ModelContainer<T> where T : IIDOwner
    {
        /// <summary>
        /// Handlers receive the container and the model affected by the change.
        /// </summary>
        public delegate void ModelChange(ModelContainer<T> collection, T model);
        public event ModelChange ModelAdded;
        public event ModelChange ModelRemoved;
        public event ModelChange ModelUpdated;

        private List<T> _modelList;

        public ModelContainer()
        {
            this._modelList = new List<T>();
        }

        public void AddModel(T model)
        {
            this._modelList.Add(model);

            if (ModelAdded != null)
            {
                ModelAdded(this, model);
            }
        }

        /// <summary>
        /// Adds every model but raises ModelAdded only once, passing the last model of the array;
        /// an empty array raises nothing.
        /// </summary>
        public void AddModelRange(T[] models)
        {
            for (int i = 0; i < models.Length; i++)
            {
                this._modelList.Add(models[i]);
            }

            if (ModelAdded != null && models.Length > 0)
            {
                ModelAdded(this, models[models.Length - 1]);
            }
        }

        /// <summary>
        /// ModelRemoved fires even when the model was not in the list, since the result of Remove
        /// is not checked.
        /// </summary>
        public void RemoveModel(T model)
        {
            this._modelList.Remove(model);

            if (this.ModelRemoved != null)
            {
                ModelRemoved(this, model);
            }
        }

        /// <summary>
        /// An index outside the list throws before anything is removed or any event fires.
        /// </summary>
        public void RemoveModelByIndex(int idx)
        {
            T model = this._modelList[idx];
            this._modelList.RemoveAt(idx);

            if (this.ModelRemoved != null)
            {
                this.ModelRemoved(this, model);
            }
        }

        public bool RemoveModelByID(uint id)
        {
            int idx = this.FindIndexByID(id);

            if (idx < 0)
            {
                return false;
            }
            else
            {
                this.RemoveModelByIndex(idx);
                return true;
            }
        }

        /// <summary>
        /// Replaces the first model with this ID in place, keeping its position. It returns false
        /// without raising ModelUpdated when nothing matches, and the new model's own ID is not
        /// compared with id.
        /// </summary>
        public bool UpdateModel(uint id, T newModel)
        {
            int idx = this.FindIndexByID(id);

            if (idx < 0)
            {
                return false;
            }

            this._modelList[idx] = newModel;

            if (this.ModelUpdated != null)
            {
                ModelUpdated(this, newModel);
            }

            return true;
        }

        public bool UpdateModel(T newModel)
        {
            return UpdateModel(newModel.GetID(), newModel);
        }

        public void UpdateModel(T newModel, int idx)
        {
            this._modelList[idx] = newModel;

            if (this.ModelUpdated != null)
            {
                ModelUpdated(this, newModel);
            }
        }

        /// <summary>
        /// Adds only when no stored model has the new model's ID, so repeated calls with one ID
        /// replace rather than duplicate.
        /// </summary>
        public void UpdateOrAddModel(T newModel)
        {
            if (!UpdateModel(newModel.GetID(), newModel))
            {
                AddModel(newModel);
            }
        }

        /// <summary>
        /// Empties the list without raising ModelRemoved for the cleared models.
        /// </summary>
        public void Clear()
        {
            this._modelList.Clear();
        }

        /// <summary>
        /// Returns the first matching position, or -1 when no model matches.
        /// </summary>
        public int FindIndexByID(uint id)
        {
            for (int i = 0; i < this._modelList.Count; i++)
            {
                if (this._modelList[i].GetID() == id)
                {
                    return i;
                }
            }

            return -1;
        }

        public int Count { get { return this._modelList.Count; } }

        public T this[int idx]
        {
            get
            {
                return this._modelList[idx];
            }
        }

        public bool ContainsModelWithID(uint id)
        {
            return this.FindIndexByID(id) >= 0;
        }

        public T[] ToArray()
        {
            return this._modelList.ToArray();
        }
    }
}
