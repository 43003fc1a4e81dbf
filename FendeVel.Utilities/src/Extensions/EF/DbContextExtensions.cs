/*
 * Makes a context-tracked entity's many-to-many collection match the one on a detached copy. Key
 * names come from EF metadata and key values are read by reflection, so both the entity and each
 * item are found through the context; the tracked collection is cleared and refilled before scalar
 * values are copied.
 */
using System.Data.Entity.Infrastructure;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Collections.Generic;
using System;

namespace FendeVel.Utilities.Extensions.EF
{
    public static class DbContextExtensions
    {
        public static void UpdateManyToMany<TEntity, TItem>(this DbContext db, TEntity entity, Func<TEntity, ICollection<TItem>> GetItemsFrom)
            where TEntity : class
            where TItem : class
        {
            var object_context = ((IObjectContextAdapter)db).ObjectContext;

            DbSet<TEntity> set = db.Set<TEntity>();
            DbSet<TItem> item_set = db.Set<TItem>();

            var entity_key_names = object_context.CreateObjectSet<TEntity>().EntitySet.ElementType.KeyMembers.Select(k => k.Name);
            // Key values follow the metadata key order, which Find expects for composite keys.
            var entity_key_values = from key_name in entity_key_names select typeof(TEntity).GetProperty(key_name).GetValue(entity, null);


            set.Load();
            var tracked_entity = set.Find(entity_key_values.ToArray());
            ICollection<TItem> entity_collection;
            // A null collection on the detached entity counts as empty, so the tracked collection
            // ends up cleared.
            var new_collection = GetItemsFrom(entity) ?? Enumerable.Empty<TItem>();
            entity_collection = GetItemsFrom(tracked_entity);
            entity_collection.Clear();
            ObjectSet<TItem> items = object_context.CreateObjectSet<TItem>();
            var collection_key_names = items.EntitySet.ElementType.KeyMembers.Select(k => k.Name);
            // Each item is looked up by its key values, so the collection receives instances
            // tracked by the context rather than the detached objects.
            foreach (var item in new_collection
               .Select(item => (from key_name in collection_key_names
                                select typeof(TItem).GetProperty(key_name).GetValue(item, null)).ToArray())
               .Select(item_set.Find))
                entity_collection.Add(item);
            db.Entry(tracked_entity).CurrentValues.SetValues(entity);
        }
    }
}
