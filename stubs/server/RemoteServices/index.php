<?php // Stand-in data of the maker's server: the list of packages. ?>
{"packages": [{"name": "MoreApps", "version": 2}]}
