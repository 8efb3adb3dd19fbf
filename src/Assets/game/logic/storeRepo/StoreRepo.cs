/*
 * Looks up store item definitions by key and maps a product key to its category by prefix.
 */
using System;
using System.Linq;
using Assets.game.model.store;

namespace Assets.game.logic.storeRepo
{
    public class StoreRepo {
        private readonly StoreDef m_def;

		public StoreRepo(StoreDef def) {
			m_def = def;

        }

        public StoreItemDef[] items { get { return m_def.items; }}

        public int GetAmount(string key){
            // First throws InvalidOperationException when no item has the key.
            return m_def.items.First(o => o.key == key).amount;
		}

        public string GetProductType(string key){
            // Prefixes are checked in order and the first match wins, so "gold_100" gives "gold".
            // A key matching none of them throws.
            if(key.StartsWith("ticket"))
                return "ticket";
            if(key.StartsWith("gold"))
                return "gold";
            if(key.StartsWith("knife"))
                return "knife";
            if(key.StartsWith("level"))
                return "level";
            if(key.StartsWith("starterpack"))
                return "starterpack";
            
            throw new ArgumentException("Invalid key " + key);
		}
    }
}
