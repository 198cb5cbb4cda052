<?php // Stand-in data of the maker's server: the MoreApps package. ?>
{
	"name": "MoreApps",
	"version": 2,
	"files": [{"name": "app1.png"}, {"name": "app2.png"}],
	"contentWidth": 4,
	"contentHeight": 12,
	"moreAppsButtons": [
		{"name": "App1", "androidPlayStoreURL": "https://play.google.com/store/apps/details?id=com.example.app1", "iosAppStoreURL": "https://apps.apple.com/app/id100000001", "position": [0, -150, 0], "rotation": [0, 0, 0, 1], "scale": [100, 100, 1], "sprite": "app1.png"},
		{"name": "App2", "androidPlayStoreURL": "https://play.google.com/store/apps/details?id=com.example.app2", "iosAppStoreURL": "https://apps.apple.com/app/id100000002", "position": [0, -450, 0], "rotation": [0, 0, 0, 1], "scale": [100, 100, 1], "sprite": "app2.png"}
	]
}
