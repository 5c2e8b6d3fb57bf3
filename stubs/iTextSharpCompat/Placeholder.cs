namespace X { class Y {} }
